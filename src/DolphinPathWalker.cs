/*
 * Moves the dolphin along a spline path with the splineMove component, joining the path at the
 * waypoint nearest its current position. StartWalking resumes an existing tween if there is one
 * and otherwise starts a new one. StopWalking stops the tween and returns the dolphin to its
 * default parent and local position.
 */
using SWS;
using UnityEngine;
using UnityEngine.AI;

[RequireComponent(typeof(splineMove))]
public class DolphinPathWalker : DolphinWalker
{
    splineMove splineMove;

    protected override void OnAwake()
    {
        splineMove = GetComponent<splineMove>();
        splineMove.moveToPath = false;
    }

    public void BackToStartPoint()
    {
        this.transform.parent = null;
        int nearestPoint = FindNearestWayPoint(transform.position);
        splineMove.startPoint = nearestPoint;
        splineMove.StartMove();
        // Starting and then pausing leaves a paused tween behind, so the next StartWalking resumes
        // it instead of searching for a waypoint again.
        splineMove.Pause(0);
    }

    public override void SetSpeed(float speed)
    {
        splineMove.speed = speed;
    }

    public override void StartWalking()
    {
        if (splineMove.tween != null)
        {
            splineMove.Resume();
        }
        else
        {
            int nearestPoint = FindNearestWayPoint(transform.position);
            splineMove.startPoint = nearestPoint;
            splineMove.StartMove();
        }
    }

    public override void StopWalking()
    {
        splineMove.Stop();

        RestoreDefaultParent();

        RestoreDefaultLocalPosition();
    }

    /// <summary>
    /// Linear scan over the path points; on a tie the earlier index is kept, and an empty path
    /// returns 0.
    /// </summary>
    int FindNearestWayPoint(Vector3 position)
    {
        float maxDist = Mathf.Infinity;
        var pathPoints = splineMove.pathContainer.GetPathPoints();
        int pathPointsCount = pathPoints.Length;
        int nearestPoint = 0;
        for (int i = 0; i < pathPointsCount; i++)
        {
            float tempDist = Vector3.Distance(position, pathPoints[i]);
            if (tempDist < maxDist)
            {
                maxDist = tempDist;
                nearestPoint = i;
            }
        }
        return nearestPoint;
    }
}
