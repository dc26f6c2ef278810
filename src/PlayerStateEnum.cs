/// <summary>
/// The player animator's "PlayerState" integer, as the agent reads and writes it. A roll keeps
/// PlayerState at 1; ArchRecharge is the lock state; HoldProp is PlayerState.RunOnce.
/// </summary>
public enum PlayerStateEnum
{
    Idle = 1,
    DodgeRoll = 1,
    Crouch = 2,
    Fall = 4,
    Attack = 8,
    ArchRecharge = 15,
    HoldProp = 16,
}
