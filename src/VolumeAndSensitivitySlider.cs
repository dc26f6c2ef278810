/*
 * Base for the options sliders. Awake finds the shared setting component on the object named by
 * menuCanvasStr, and the child slider, so that subclasses can use both in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class VolumeAndSensitivitySlider : ButtonsParentClass {
    [HideInInspector]public VolumeAndSensitivitySetting mVolumeAndSensitivitySetting;
    [HideInInspector] public string menuCanvasStr = "MenuCanvas";
    [HideInInspector]
    public Slider mSlider;

    void Awake()
    {
        mVolumeAndSensitivitySetting = GameObject.Find(menuCanvasStr).GetComponent<VolumeAndSensitivitySetting> ();
        mSlider = GetComponentInChildren<Slider>();
    }

    public void SetValue (float mValue) {
        mSlider.value = mValue;
    }

    public override void EnterEvents (BaseEventData arg0) {
        // Focus goes to the child slider rather than to this object.
        GetComponentInChildren<Slider> ().Select();
    }
}
