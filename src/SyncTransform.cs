/*
 * Copies another object's world position and rotation onto this one each frame, in Update or
 * LateUpdate as chosen by the serialized time setting.
 */
using UnityEngine;

public class SyncTransform : MonoBehaviour {

    [SerializeField]
    GameObject attachPoint;
    /// <summary>
    /// The nested enum named Time hides UnityEngine.Time by its short name inside this class.
    /// </summary>
    [SerializeField]
    Time time;

    public enum Time
    {
        Update,
        LateUpdate
    }
    void Update()
    {
        // follow the attach object
        if (attachPoint != null && time == Time.Update)
        {
            this.transform.position = attachPoint.transform.position;
            this.transform.rotation = attachPoint.transform.rotation;
        }
    }

    /// <summary>
    /// LateUpdate runs after every Update, so following here picks up the attach point's movement
    /// from the same frame.
    /// </summary>
    void LateUpdate()
    {
        // follow the attach object
        if (attachPoint != null && time == Time.LateUpdate)
        {
            this.transform.position = attachPoint.transform.position;
            this.transform.rotation = attachPoint.transform.rotation;
        }
    }

}
