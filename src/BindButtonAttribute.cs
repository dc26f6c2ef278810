/*
 * Method attribute carrying a button name, an optional group name (empty by default) and a runtime
 * flag (true by default).
 */
using System;

[AttributeUsage(AttributeTargets.Method)]
public class BindButtonAttribute : Attribute
{
	public string ButtonName { get; private set; }

	public string GroupName { get; private set; }

	public bool IsRuntimeRunning { get; private set; }

	public BindButtonAttribute(string buttonName, string groupName = "", bool isRuntimeRuning = true)
	{
		ButtonName = buttonName;
		GroupName = groupName;
		IsRuntimeRunning = isRuntimeRuning;
	}

	/// <summary>
	/// Shortcut for an ungrouped entry; the group name becomes an empty string.
	/// </summary>
	public BindButtonAttribute(string buttonName, bool isRuntimeRuning)
		: this(buttonName, string.Empty, isRuntimeRuning)
	{
	}
}
