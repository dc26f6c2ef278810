/// <summary>
/// The player animator's "EntryType" integer for entering the rattan, as the jump writes it.
/// </summary>
public enum EntryType
{
    ClimbRattanFromGround = 1,
}
