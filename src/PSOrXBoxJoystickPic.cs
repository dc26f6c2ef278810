/*
 * Shows the PS4 or the Xbox mapping picture every frame, following MenuManager's static copy of
 * the input device. Any other device leaves both pictures as they are.
 */
using UnityEngine;

public class PSOrXBoxJoystickPic : MonoBehaviour {

    [Header("Xbox手柄映射图")]
    public GameObject Xbox_JoystickPic;
    [Header("ps4手柄映射图")]
    public GameObject PS4_JoystickPic;

    void Update() {
        ShowJoystickPic();
    }

    /// <summary>
	/// 显示手柄映射图片
	/// </summary>
	public void ShowJoystickPic(){
		if(MenuManager.currentInputDevice == HardInputManager.InputDevice.PS){
			PS4_JoystickPic.SetActive(true);
			Xbox_JoystickPic.SetActive(false);
		}else if(MenuManager.currentInputDevice == HardInputManager.InputDevice.XBox){
			PS4_JoystickPic.SetActive(false);
			Xbox_JoystickPic.SetActive(true);
		}
	}
}
