public partial class PlayerConst
{
    /// <summary>
    /// Float aim indexes of the player's sword (the other callers pass 0).
    /// </summary>
    public enum SwordType
    {
        Normal = 0,
    }
}
