/// <summary>
/// The player animator's "PlayerState" integer, as the ladder writes it.
/// </summary>
public enum PlayerStateFlag
{
    Jump = 6,
    ClimbLadder = 11,
}
