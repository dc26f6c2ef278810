namespace AnimatorUtils
{
    /// <summary>
    /// A state machine behaviour that NamedAnimatorSMBFinder can find by name.
    /// </summary>
    public interface INamedAnimatorSMB
    {
        string SMBName { get; }
    }
}
