/// <summary>
/// Float aim index of the sword when a climb starts from a jump; the same grab from a fall passes 0.
/// </summary>
public enum SwordEnterParam
{
    Ladder = 0,
}
