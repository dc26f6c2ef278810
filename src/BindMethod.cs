/*
 * Pairs a reflected method with the button name and runtime flag read from its
 * BindButtonAttribute; the attribute's group name is not kept.
 */
using System.Reflection;

public class BindMethod
{
	public string BindName { get; private set; }

	public MethodInfo MethodInfo { get; private set; }

	public bool IsRuntimeRunning { get; private set; }

	public BindMethod(MethodInfo methodInfo, BindButtonAttribute attri)
	{
		MethodInfo = methodInfo;
		BindName = attri.ButtonName;
		IsRuntimeRunning = attri.IsRuntimeRunning;
	}
}
