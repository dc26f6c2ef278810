public partial class PlayerConst
{
    /// <summary>
    /// The player animator's "InteractiveState" integer for towers and edges; the values follow
    /// those of the global InteractiveState, which writes the same parameter.
    /// </summary>
    public enum InteractiveState
    {
        TowerInHorizontal = 8,
        TowerInHorizontal2,
        TowerOutHorizontal,
        EdgeBegin,
        EdgeBegin2,
    }
}
