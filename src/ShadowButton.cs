/*
 * Binds a menu row to the shadow option: it shows the saved text, and the stick steps through Off,
 * Hard and Soft while the row is selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShadowButton: GraphicsButtonParent {

	void Start()
	{
		SetValue (mGraphicsSetting.shadowTextStr);
	}
	public override void SelectEvent (BaseEventData arg0)
	{
		base.SelectEvent (arg0);
		mGraphicsSetting.IsShadowsSelectTrue();
		mGraphicsSetting.MoveArrow (gameObject);
	}
	public override void DeselectEvents (BaseEventData arg0)
	{
		base.DeselectEvents (arg0);
		mGraphicsSetting.IsShadowsSelectFalse();
	}
}
