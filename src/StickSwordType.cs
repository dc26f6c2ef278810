/// <summary>
/// Which way a stick point takes the planted sword (its FSM "type" enum).
/// </summary>
public enum StickSwordType
{
    Front,
}
