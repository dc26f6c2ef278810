/// <summary>
/// The player animator's "PlayerState" integer, as the archery states read and write it.
/// </summary>
public enum PlayerAnimatorStateEnum
{
    PlayerAnimatorState_Idle = 1,
    PlayerAnimatorState_Archery = 13,
}
