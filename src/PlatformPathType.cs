/// <summary>
/// How a PlatformPath is travelled.
/// </summary>
public enum PlatformPathType
{
	Unknown,
	Walk,
	Jump
}
