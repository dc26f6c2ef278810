/*
 * Runs a free-flying camera mode while its animator state is active. Entering the state takes
 * control and physics away from the player and switches off the ThirdPersonCamera on the camera's
 * parent rig; each update then moves and turns that rig from gamepad input. The player object is
 * re-pinned in front of and below the rig every update, so it travels with the camera. Five motion
 * channels each keep a speed multiplier and a held flag that persist between updates and are reset
 * on state entry.
 */
using UnityEngine;

public class GodAngleState : StateMachineBehaviour
{
    /// <summary>
    /// Each multiplier starts at 1, grows by 0.3 per second while its input stays held, caps at 5
    /// and drops back to 1 on release. Each Down flag records whether the input was held on the
    /// previous update.
    /// </summary>
    float leftHSpeed;
    float leftVSpeed;
    float rightHSpeed;
    float rightVSpeed;
    bool leftHDown;
    bool leftVDown;
    bool rightHDown;
    bool rightVDown;
    float pullSpeed;
    bool pullDown;

    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Debug.Log("上帝视角");
        Const.playerGlobalVariableAgent.SetDisableControl(true);
        Const.playerGlobalVariableAgent.setPhysicsEnabled(false);
        Const.playerGlobalVariableAgent.PlayerCamera.parent.GetComponent<ThirdPersonCamera>().enabled = false;

        // Keeps only the y and w quaternion components, which leaves the rig with a rotation about
        // the vertical axis alone, so the camera starts level before the player is placed relative
        // to it.
        Const.playerGlobalVariableAgent.PlayerCamera.parent.rotation = new Quaternion(0, Const.playerGlobalVariableAgent.PlayerCamera.parent.rotation.y, 0, Const.playerGlobalVariableAgent.PlayerCamera.parent.rotation.w);
        // The player sits at rig position + 2 × forward − 1 × up. For example, a rig at (0, 10, 0)
        // facing +Z with no tilt puts the player at (0, 9, 2).
        Const.player.transform.position = Const.playerGlobalVariableAgent.PlayerCamera.parent.position + Const.playerGlobalVariableAgent.PlayerCamera.parent.forward * 2 - Const.playerGlobalVariableAgent.PlayerCamera.parent.up * 1;
        Const.player.transform.rotation = Const.playerGlobalVariableAgent.PlayerCamera.parent.rotation;

        leftHSpeed = 1;
        leftVSpeed = 1;
        rightHSpeed = 1;
        rightVSpeed = 1;
        leftHDown = false;
        leftVDown = false;
        rightHDown = false;
        rightVDown = false;
        pullSpeed = 1;
        pullDown = false;
    }

    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        //声明变量来接受从手柄那里获取到的各种值
        float axisA = HardInputManager.instance.getAxis("RightStickXAxis");
        float axisB = HardInputManager.instance.getAxis("RightStickYAxis");
        float axisC = HardInputManager.instance.getAxis("LeftStickXAxis");
        float axisD = HardInputManager.instance.getAxis("LeftStickYAxis");
        float axisE = HardInputManager.instance.getAxis("RightTriggerAxis");
        bool keyF = HardInputManager.instance.getKey("RightBumperButton");

        // Placement happens before this update's input is applied, so the player reflects where
        // the rig ended the previous update.
        Const.player.transform.position = Const.playerGlobalVariableAgent.PlayerCamera.parent.position + Const.playerGlobalVariableAgent.PlayerCamera.parent.forward * 2 - Const.playerGlobalVariableAgent.PlayerCamera.parent.up * 1;
        Const.player.transform.rotation = Const.playerGlobalVariableAgent.PlayerCamera.parent.rotation;

        //跟踪拨杆
        if (leftVDown)
        {
            leftVSpeed += Time.deltaTime * 0.3f;
            if (leftVSpeed > 5f)
            {
                leftVSpeed = 5f;
            }
        }
        if (leftHDown)
        {
            leftHSpeed += Time.deltaTime * 0.3f;
            if (leftHSpeed > 5f)
            {
                leftHSpeed = 5f;
            }
        }
        if (rightVDown)
        {
            rightVSpeed += Time.deltaTime * 0.3f;
            if (rightVSpeed > 5f)
            {
                rightVSpeed = 5f;
            }
        }
        if (rightHDown)
        {
            rightHSpeed += Time.deltaTime * 0.3f;
            if (rightHSpeed > 5f)
            {
                rightHSpeed = 5f;
            }
        }
        if (pullDown)
        {
            pullSpeed += Time.deltaTime * 0.3f;
            if (pullSpeed > 5f)
            {
                pullSpeed = 5f;
            }
        }

        //左拨杆控制的水平方向
        if (axisD > 0.8f)
        {
            leftVDown = true;
            Const.playerGlobalVariableAgent.PlayerCamera.parent.position = Const.playerGlobalVariableAgent.PlayerCamera.parent.position + Const.playerGlobalVariableAgent.PlayerCamera.parent.forward * Time.deltaTime * 4f * leftVSpeed;
        }
        else if (axisD < -0.8f)
        {
            leftVDown = true;
            Const.playerGlobalVariableAgent.PlayerCamera.parent.position = Const.playerGlobalVariableAgent.PlayerCamera.parent.position - Const.playerGlobalVariableAgent.PlayerCamera.parent.forward * Time.deltaTime * 4f * leftVSpeed;
        }
        else
        {
            leftVDown = false;
            leftVSpeed = 1;
        }
        if (axisC > 0.8f)
        {
            leftHDown = true;
            Const.playerGlobalVariableAgent.PlayerCamera.parent.position = Const.playerGlobalVariableAgent.PlayerCamera.parent.position + Const.playerGlobalVariableAgent.PlayerCamera.parent.right * Time.deltaTime * 4f * leftHSpeed;
        }
        else if (axisC < -0.8f)
        {
            leftHDown = true;
            Const.playerGlobalVariableAgent.PlayerCamera.parent.position = Const.playerGlobalVariableAgent.PlayerCamera.parent.position - Const.playerGlobalVariableAgent.PlayerCamera.parent.right * Time.deltaTime * 4f * leftHSpeed;
        }
        else
        {
            leftHDown = false;
            leftHSpeed = 1f;
        }

        //扳机键控制上下
        if (axisE > 0)
        {
            pullDown = true;
            Const.playerGlobalVariableAgent.PlayerCamera.parent.position = Const.playerGlobalVariableAgent.PlayerCamera.parent.position + Const.playerGlobalVariableAgent.PlayerCamera.parent.up * Time.deltaTime * 4f * pullSpeed;
        }
        else if (keyF)
        {
            pullDown = true;
            Const.playerGlobalVariableAgent.PlayerCamera.parent.position = Const.playerGlobalVariableAgent.PlayerCamera.parent.position - Const.playerGlobalVariableAgent.PlayerCamera.parent.up * Time.deltaTime * 4f * pullSpeed;
        }
        else
        {
            pullDown = false;
            pullSpeed = 1f;
        }

        //右拨杆控制旋转方向
        if (axisA > 0.8f)
        {
            rightHDown = true;
            Const.playerGlobalVariableAgent.PlayerCamera.parent.Rotate(new Vector3(0, Time.deltaTime * 10f * rightHSpeed, 0));
        }
        else if (axisA < -0.8f)
        {
            rightHDown = true;
            Const.playerGlobalVariableAgent.PlayerCamera.parent.Rotate(new Vector3(0, -Time.deltaTime * 10f * rightHSpeed, 0));
        }
        else
        {
            rightHDown = false;
            rightHSpeed = 1f;
        }
        // The vertical stick pitches about the rig's local X axis; positive stick input gives a
        // positive X rotation.
        if (axisB > 0.8f)
        {
            rightVDown = true;
            Const.playerGlobalVariableAgent.PlayerCamera.parent.Rotate(new Vector3(Time.deltaTime * 10f * rightVSpeed, 0, 0));
        }
        else if (axisB < -0.8f)
        {
            rightVDown = true;
            Const.playerGlobalVariableAgent.PlayerCamera.parent.Rotate(new Vector3(-Time.deltaTime * 10f * rightVSpeed, 0, 0));
        }
        else
        {
            rightVDown = false;
            rightVSpeed = 1f;
        }

    }
}
