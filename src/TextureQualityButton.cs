/*
 * Binds a menu row to the quality option: it shows the saved text, and the stick cycles through
 * low, medium and high while the row is selected.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TextureQualityButton : GraphicsButtonParent {

	void Start()
	{
		SetValue (mGraphicsSetting.textureQualityTextStr);
	}
	public override void SelectEvent (BaseEventData arg0)
	{
		base.SelectEvent (arg0);
		mGraphicsSetting.IsTextureQualitySelectTrue();
		mGraphicsSetting.MoveArrow (gameObject);
	}
	public override void DeselectEvents (BaseEventData arg0)
	{
		base.DeselectEvents (arg0);
		mGraphicsSetting.IsTextureQualitySelectFalse();
	}
}
