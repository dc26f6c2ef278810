/*
 * Binds a menu row to the resolution option: it shows the saved resolution text, and the stick
 * steps the resolution only while this row is selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ResolutionButton : GraphicsButtonParent {

	void Start()
	{
		SetValue (mGraphicsSetting.resolutionTextStr);
	}
	public override void SelectEvent (BaseEventData arg0)
	{
		base.SelectEvent (arg0);
		mGraphicsSetting.IsScreenResolutionSelectTrue();
		// MoveArrow picks the arrow-button handlers by this object's name.
		mGraphicsSetting.MoveArrow (gameObject);
	}
	public override void DeselectEvents (BaseEventData arg0)
	{
		base.DeselectEvents (arg0);
		mGraphicsSetting.IsScreenResolutionFalse();
	}
}
