/// <summary>
/// What kind of mechanism an IInteractiveObject is.
/// </summary>
public enum InteractiveType
{
    None,
    CaseBox,
    CaseBoxSpecial,
    DelayedButton,
    DodgeOperate,
    PassiveHint,
    SwitchPillar,
    TwoWaySwitch,
}
