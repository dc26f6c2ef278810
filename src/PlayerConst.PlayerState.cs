public partial class PlayerConst
{
    /// <summary>
    /// The player animator's "PlayerState" integer, as the literals written to it give the values.
    /// The summon may start in the normal states (1) and in the lock state (15).
    /// </summary>
    public enum PlayerState
    {
        Move = 1,
        Idle = 1,
        Follow = 1,
        IsMove = 1,
        IsIdle = 1,
        IsSlopeMove = 1,
        LockMove = 2,
        Balance = 3,
        Jump = 4,
        LockToFallDown = 4,
        Air = 6,
        IsJump = 6,
        ClimbEdge = 7,
        Attack = 8,
        Archery = 13,
        LockCompound = 15,
        IsDash = 15,
    }
}
