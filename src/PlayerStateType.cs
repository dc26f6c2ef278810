/// <summary>
/// The player's state as the third-person camera keeps it (no value is used yet).
/// </summary>
public enum PlayerStateType
{
}
