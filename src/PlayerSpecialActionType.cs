/// <summary>
/// The player's special action as the third-person camera keeps it (no value is used yet).
/// </summary>
public enum PlayerSpecialActionType
{
}
