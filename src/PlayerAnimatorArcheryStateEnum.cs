/// <summary>
/// The "AttackState" integer of the player and bow animators while shooting.
/// </summary>
public enum PlayerAnimatorArcheryStateEnum
{
    PlayerAnimatorArcheryState_IdleLeftAttack = 1,
    PlayerAnimatorArcheryState_RunRightAttack = 2,
}
