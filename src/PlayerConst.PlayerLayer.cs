public partial class PlayerConst
{
    /// <summary>
    /// Player animator layer indexes (WriteHand is the literal layer 6).
    /// </summary>
    public enum PlayerLayer
    {
        WriteHand = 6,
        StandBy = 7,
    }
}
