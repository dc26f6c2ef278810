/*
 * Polls joystick buttons every frame and writes a debug log line for each one held down, with no
 * other effect. Update calls buttonControl once per frame, and that method runs a fixed series of
 * independent checks. Start and OnGUI do nothing.
 */
using UnityEngine;
/// <summary>
///  使用说明：只需要挂载到场景物体上（除手柄按键、摇杆）其他物体无效
/// </summary>
public class ButtonControl : MonoBehaviour {
    void Start()
    {
    }

    void OnGUI()
    {
    }
    void Update()
    {
        // Because this runs from Update, the checks happen once per rendered frame, not once per
        // press.
        buttonControl();
    }
    void buttonControl()
    {
        //手柄或键盘输入   
        {
            // GetKey stays true on every frame the button is held, so a held button logs
            // repeatedly. Each check is separate, so holding two buttons logs two lines per frame.
            if (Input.GetKey(KeyCode.JoystickButton0))//1
            {
                Debug.Log("button 0");
            }

            if (Input.GetKey(KeyCode.JoystickButton1))
            {
                Debug.Log("button 1");
            }

            if (Input.GetKey(KeyCode.JoystickButton2))
            {
                Debug.Log("button 2");
            }

            if (Input.GetKey(KeyCode.JoystickButton3))
            {
                Debug.Log("button 3");
            }

            if (Input.GetKey(KeyCode.JoystickButton4))
            {
                Debug.Log("button 4");
            }

            if (Input.GetKey(KeyCode.JoystickButton5))//5
            {
                Debug.Log("button 5-DU");
            }

            if (Input.GetKey(KeyCode.JoystickButton6))
            {
                Debug.Log("button 6-DB");
            }

            if (Input.GetKey(KeyCode.JoystickButton7))
            {
                Debug.Log("button 7-DF");
            }

            if (Input.GetKey(KeyCode.JoystickButton8))
            {
                Debug.Log("button 8-DR");
            }

            if (Input.GetKey(KeyCode.JoystickButton9))
            {
                Debug.Log("button 9-Menu");
            }

            if (Input.GetKey(KeyCode.JoystickButton10))//10
            {
                Debug.Log("button 10-Start");
            }

            if (Input.GetKey(KeyCode.JoystickButton11))
            {
                Debug.Log("button 11-摇杆1");
            }

            if (Input.GetKey(KeyCode.JoystickButton12))
            {
                Debug.Log("button 12-摇杆2");
            }

            if (Input.GetKey(KeyCode.JoystickButton13))
            {
                Debug.Log("button 13-LB");
            }

            // The other checks read their button on any connected joystick, but buttons 14 and 15
            // are read only from joystick 1.
            if (Input.GetKey(KeyCode.Joystick1Button14))//14
            {
                Debug.Log("button 14-RB");
            }

            if (Input.GetKey(KeyCode.Joystick1Button15))
            {
                Debug.Log("button 15-xbox");
            }
           
            // The text after each number in the log is only a label and has no effect on which
            // button is read.
            if (Input.GetKey(KeyCode.JoystickButton16))//16
            {
                Debug.Log("button 16-A");
            }

            if (Input.GetKey(KeyCode.JoystickButton17))
            {
                Debug.Log("button 17-B");
            }

            if (Input.GetKey(KeyCode.JoystickButton18))
            {
                Debug.Log("button 18-X");
            }

            if (Input.GetKey(KeyCode.JoystickButton19))
            {
                Debug.Log("button 19-Y");
            }

        }
    }
}
