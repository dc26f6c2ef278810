/*
 * Binds a menu row to vertical sync: it shows the saved text, and while the row is selected a left
 * or right push flips vsync on or off.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class vSyncButton : GraphicsButtonParent {

	void Start()
	{
		SetValue (mGraphicsSetting.vsyncTextStr);
	}
	public override void SelectEvent (BaseEventData arg0)
	{
		base.SelectEvent (arg0);
		mGraphicsSetting.IsToggleVsyncSelectTrue();
		mGraphicsSetting.MoveArrow (gameObject);
	}
	public override void DeselectEvents (BaseEventData arg0)
	{
		base.DeselectEvents (arg0);
		mGraphicsSetting.IsToggleVsyncSelectFalse();
	}
}
