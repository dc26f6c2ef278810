/*
 * Shared base for dolphin movement modes. Awake records the starting parent and local position
 * before calling the subclass's OnAwake, so subclasses can restore them when they stop. Initiate
 * stores the Dolphin the walker belongs to.
 */
using UnityEngine;

public abstract class DolphinWalker : MonoBehaviour
{
    protected Dolphin dolphin;

    Vector3 defaultLocalPosition;
    Transform defaultParent;

    private void Awake()
    {
        defaultLocalPosition = transform.localPosition;
        defaultParent = transform.parent;

        OnAwake();
    }

    public void Initiate(Dolphin dolphin)
    {
        this.dolphin = dolphin;
    }

    protected void RestoreDefaultLocalPosition()
    {
        transform.localPosition = defaultLocalPosition;
    }

    protected void RestoreDefaultParent()
    {
        transform.parent = defaultParent;
    }

    protected virtual void OnAwake() { }

    public virtual void SetSpeed(float speed) { }

    public abstract void StartWalking();

    public abstract void StopWalking();
}
