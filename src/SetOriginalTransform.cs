/*
 * On Awake, moves this object to the scene root at world origin, unrotated.
 */
using UnityEngine;


// 关于脱离父组件的时候 子物体的问题
public class SetOriginalTransform : MonoBehaviour
{
    private void Awake()
    {
        this.transform.SetParent(null);
        this.transform.SetPositionAndRotation(Vector3.zero, Quaternion.identity);
    }

}
