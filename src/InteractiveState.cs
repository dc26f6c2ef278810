/// <summary>
/// The player animator's "InteractiveState" integer for world mechanisms; PlayerConst.InteractiveState
/// writes the same parameter and takes the values after these.
/// </summary>
public enum InteractiveState
{
    TreasureBox = 1,
    BigFanClockwise,
    BigFanCounterClockwise,
    TimingButton,
    BigFanClockwise_2,
    BigFanCounterClockwise_2,
    Dodge,
}
