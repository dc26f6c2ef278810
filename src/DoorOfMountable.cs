/*
 * Defines a circular zone around this transform, tagged with a group label and an overridable
 * direction, that answers whether a position lies inside it and draws its radius as a blue editor
 * gizmo.
 */
using System;
using UnityEngine;

public class DoorOfMountable : MonoBehaviour
{
    //判定范围
    [SerializeField]
    protected float doorRadius;
    //门标签
    [SerializeField]
    private string group;
    //边门骑乘方向
    [SerializeField]
    protected int direction = -1;

    public string Group { get => group; }

    public virtual int Direction { get => direction; }

    public virtual bool Check(Vector3 position,string selectedGroup = null)
    {
        if(selectedGroup != null)
        {
            if (!this.group.Equals(selectedGroup))
            {
                return false;
            }
        }
        // Compares squared distances to avoid a square root; the test is strict, so with radius 2
        // a point exactly 2 away is outside (4 < 4 is false).
        return (position - transform.position).sqrMagnitude < doorRadius * doorRadius;
    }

    protected virtual void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        Gizmos.DrawWireSphere(transform.position, this.doorRadius);
    }
}
