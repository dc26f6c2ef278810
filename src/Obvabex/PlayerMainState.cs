namespace Obvabex
{
    /// <summary>
    /// The player animator's "PlayerState" integer by its main states.
    /// </summary>
    public enum PlayerMainState
    {
        Idle = 1,
        IdleIrregular = 3,
        FreeFall = 4,
        Jumping = 6,
        Climbing = 7,
        Attacking = 8,
        Archery = 13,
    }
}
