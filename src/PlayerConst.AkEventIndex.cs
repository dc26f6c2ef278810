public partial class PlayerConst
{
    /// <summary>
    /// Indexes into the agent's AkEventGather. The vault's effort sound is the one the climb-over
    /// (ClimbReachTop) plays.
    /// </summary>
    public enum AkEventIndex
    {
        Hero_Effort = 10,
    }
}
