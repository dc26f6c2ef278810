/// <summary>
/// Life cycle of a PlatformPath (held, never read).
/// </summary>
public enum PlatformPathLifeCycle
{
}
