/// <summary>
/// Named hint key strings for interactions. Some values join two keys with '|', and some fields
/// reuse DefaultOperate's value.
/// </summary>
public class HintDataDefinition
{
	public static string DefaultOperate = "XOperate";

	public static string DialogDone = "ADone";

	public static string DialogContinue = "AContinue";

	public static string SwitchPillarEnter = "XEnter";

	public static string SwitchPillarExit = "YExit";

	public static string SwitchPillarGet = "XGrab|YExit";

	public static string SwitchPillarReturn = "XReturn|YExit";

	/// <summary>
	/// The value is copied from DefaultOperate when the class initialises. These are static fields,
	/// not constants, so reassigning DefaultOperate later leaves this alias unchanged.
	/// </summary>
	public static string TwoWaySwitchOperate = DefaultOperate;

    public static string TwoWaySwitchBatterySlotInsert = "XInsertBattery";

    public static string TwoWaySwitchBatterySlotRemove = "XRemoveBattery";

    public static string DelayedButtonOperate = DefaultOperate;

	public static string PassiveHintNoPower = "NoPower";

	public static string DodgeOperate = "ADodge";

	public static string None = "None";
}
