using UnityEngine;

/// <summary>
/// The player's riding side, on the player: on the interact button, read as InteractiveChecker
/// reads it, the player boards the dolphin at its nearest door and sits on its mount point without
/// control or physics; the mount lets the player off at that door through RideDown.
/// </summary>
public class PlayerRider : MonoBehaviour, IRideable
{
    private IMountable mount;

    public Transform Transform
    {
        get
        {
            return transform;
        }
    }

    void FixedUpdate()
    {
        // Boarding needs a free player with control, on the step the interact button goes down.
        if (mount != null || Const.playerGlobalVariableAgent.GetDisableControl()
            || !Const.playerGlobalVariableAgent.InputBButtonDown || Dolphin.Instance == null)
        {
            return;
        }

        if (Dolphin.Instance.MountableState.CanRideUp(transform.position))
        {
            RideUp(Dolphin.Instance.MountableState);
        }
    }

    private void RideUp(IMountable target)
    {
        mount = target;
        Const.PlayerDisableControl();
        Const.playerGlobalVariableAgent.setPhysicsEnabled(false);

        mount.DoBeforeWaitForRidingUp();
        mount.Rider = this;
        transform.SetParent(mount.GetMountPoint());
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        mount.DoAfterWaitForRidingUp();
    }

    public void RideDown()
    {
        mount.DoBeforeWaitForRidingDown();
        transform.SetParent(null);
        transform.position = mount.GetDoor().transform.position;
        Const.playerGlobalVariableAgent.setPhysicsEnabled(true);
        Const.PlayerEnableControl();
        mount.DoAfterWaitForRidingDown();
        mount = null;
    }

    /// <summary>
    /// The mount's moves ("startMoving", "stopMoving", "standUp") ask nothing more of a seated
    /// player: the mount point carries it, and RideDown lets it off.
    /// </summary>
    public void DoOnEvent(string eventName)
    {
    }
}
