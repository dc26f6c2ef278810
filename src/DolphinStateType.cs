/// <summary>
/// The dolphin's states in its RoleFSM.
/// </summary>
public enum DolphinStateType
{
	Land,
	Water,
	Sliding,
}
