/// <summary>
/// Player animator layer indexes. Archery is the literal layer 5; Bow is the raised-hand layer 6
/// that the crouch states test before shooting.
/// </summary>
public enum Layer
{
    Sword = 2,
    SwordFast = 3,
    SpiderLock = 4,
    Archery = 5,
    Bow = 6,
}
