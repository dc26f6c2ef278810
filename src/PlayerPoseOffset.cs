/*
 * Scene-wide lookup of pose offset data. On first use, instance finds the component in the scene
 * and builds a name-to-index map over offsetDataArray. The indexer then returns the entry for a
 * given name. In the editor, each entry's five reach distances are drawn as rays from this object.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerPoseOffset : MonoBehaviour
{
    private static PlayerPoseOffset mInstance;

    public static PlayerPoseOffset instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = FindObjectOfType<PlayerPoseOffset>();
                // The map is built only here, so name lookups must go through instance. Entry
                // names must be unique, or Dictionary.Add throws.
                mInstance.initMap();
            }
            return mInstance;
        }
    }

    public PlayerPoseOffsetData[] offsetDataArray;

    private Dictionary<string, int> poseOffsetIndexMap = new Dictionary<string, int>();
    public void initMap()
    {
        for (int i = 0; i < offsetDataArray.Length; i++)
        {
            poseOffsetIndexMap.Add(offsetDataArray[i].name, i);
        }
    }

    public PlayerPoseOffsetData this[string name]
    {
        get
        {
            // A name that is not in the map throws KeyNotFoundException.
            int index = poseOffsetIndexMap[name];
            return offsetDataArray[index];
        }
    }

    private void OnDrawGizmos()
    {
        // Resets the local pose before drawing, so the rays start at the parent's origin and
        // follow its axes.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        foreach (var i in offsetDataArray)
        {
            drawPoseOffsetData(i);
        }
    }

    private void drawPoseOffsetData(PlayerPoseOffsetData poseOffsetData)
    {
        if (poseOffsetData.showGizmos)
        {
            Gizmos.color = poseOffsetData.gizmosColor;
            Gizmos.DrawRay(transform.position, transform.up * poseOffsetData.toHands);
            Gizmos.DrawRay(transform.position, transform.forward * poseOffsetData.toWall);
            Gizmos.DrawRay(transform.position, -transform.up * poseOffsetData.toFeet);
            Gizmos.DrawRay(transform.position, -transform.right * poseOffsetData.toLeft);
            Gizmos.DrawRay(transform.position, transform.right * poseOffsetData.toRight);
        }
    }
}
