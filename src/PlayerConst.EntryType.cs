public partial class PlayerConst
{
    /// <summary>
    /// The player animator's "EntryType" integer for lock jumps and the edge-down exit.
    /// </summary>
    public enum EntryType
    {
        Forward,
        Back,
        Left,
        Right,
    }
}
