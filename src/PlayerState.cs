/// <summary>
/// Values of the player animator's "PlayerState" integer, as the literals written to it give them.
/// B_IntoDown and B_Balance are values of "BalanceState" (walked onto the beam / landed on it).
/// </summary>
public enum PlayerState
{
    B_IntoDown = 0,
    B_Balance = 1,
    Stand = 1,
    Ground = 1,
    Wall = 2,
    Crouch = 2,
    Balance = 3,
    FallDown = 4,
    Jump = 6,
    JumpState = 6,
    Attack = 8,
    // No literal names these two: they take the two values the literals leave free.
    ClimbCliffState = 9,
    ClimbCirrusState = 10,
    ClimbLadder = 11,
    Archery = 13,
    ClimbRattan = 14,
    // The compound (hold prop) state: above every value a literal writes.
    RunOnce = 16,
}
