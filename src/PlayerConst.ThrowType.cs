public partial class PlayerConst
{
    /// <summary>
    /// The player animator's "EntryType" integer for a ledge grab from a fall, as a grab from a
    /// ground jump writes it.
    /// </summary>
    public enum ThrowType
    {
        Throw = 0,
    }
}
