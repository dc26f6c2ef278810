/*
 * Gathers every collider on the configured layers within radius of this object into the shared
 * stick-point list, then publishes the one horizontally nearest the player as the closest stick
 * point. StickRaycastDetect is the entry point and resets both shared values first, so a call that
 * finds nothing leaves the list empty and the point null.
 */
using UnityEngine;
public class AdsorbStickSwordDetect : MonoBehaviour
{
    [SerializeField]  private LayerMask layerMask;       //检测的LayerMask
    [SerializeField]  private float radius;              //检测半径

    private void FindOutClosedStickPoint()
    {
        // This holds the smallest horizontal distance so far, not an angle; starting at 1000 means
        // a point more than 1000 units away is never chosen.
        float minAngle = 1000f;
        Transform closedStickPoint = null;
        for (int i = 0; i < Const.playerGlobalVariableAgent.StickPointGroup.Count; i++)
        {
            // Scaling by (1,0,1) drops height, so a point 3 units straight above the player has
            // distance 0.
            float distance = Vector3.Distance(Vector3.Scale(Const.player.transform.position, new Vector3(1, 0, 1)), Vector3.Scale(Const.playerGlobalVariableAgent.StickPointGroup[i].position, new Vector3(1, 0, 1)));

            if(distance < minAngle)
            {
                minAngle = distance;
                closedStickPoint = Const.playerGlobalVariableAgent.StickPointGroup[i];
            }
        }
        Const.playerGlobalVariableAgent.ClosedStickPoint = closedStickPoint;
    }

    public void StickRaycastDetect()
    {
        Const.playerGlobalVariableAgent.ClosedStickPoint = null;
        Const.playerGlobalVariableAgent.StickPointGroup.Clear();
        Collider[] cols = Physics.OverlapSphere(transform.position, radius, layerMask);
        for (int i = 0; i < cols.Length; i++)
        {
            Const.playerGlobalVariableAgent.StickPointGroup.Add(cols[i].gameObject.transform);
        }
        if (Const.playerGlobalVariableAgent.StickPointGroup.Count == 0)
        {
            Const.playerGlobalVariableAgent.ClosedStickPoint = null;
        }
        else
        {
            FindOutClosedStickPoint();
        }
    }
}
