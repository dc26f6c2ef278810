/// <summary>
/// Names of the agent's AkEventGather slots.
/// </summary>
public class AkGather
{
    /// <summary>
    /// Slots no literal call uses.
    /// </summary>
    public enum ALL_AkEvent
    {
        SFX_Char_Eject_1 = 23,
        FX_Duang_01 = 31,
    }
}
