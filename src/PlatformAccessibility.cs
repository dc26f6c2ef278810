/// <summary>
/// Whether a platform or path is safe, dangerous or out of reach.
/// </summary>
public enum PlatformAccessibility
{
	Safe,
	Dangerous,
	Unreachable
}
