using UnityEngine;

/// <summary>
/// A guide board: while it is enabled it is listed in GuideBoardActions, and GameUI shows the
/// text of the one nearest the controller, the main camera.
/// </summary>
public class CullingGroupRegister : MonoBehaviour
{
    public static Component controller
    {
        get { return Camera.main; }
    }

    void OnEnable()
    {
        GuideBoardActions.activeRegisters.Add(this);
    }

    void OnDisable()
    {
        GuideBoardActions.activeRegisters.Remove(this);
    }
}
