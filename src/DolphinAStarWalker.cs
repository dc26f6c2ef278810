/*
 * Moves the dolphin toward a Transform using the DolphinAIPath component, which walks only while
 * it is enabled. Starting enables it and detaches the dolphin so it moves in world space. Stopping
 * clears the target, disables the component, and puts back the parent and local position recorded
 * by DolphinWalker.
 */
using Pathfinding;
using System;
using UnityEngine;

[RequireComponent(typeof(DolphinAIPath))]
public class DolphinAStarWalker : DolphinWalker
{
    DolphinAIPath aipath;
    public Transform Target { get => aipath.target; set => aipath.target = value; }

    protected override void OnAwake()
    {
        aipath = GetComponent<DolphinAIPath>();
        // Leaves the dolphin idle at its default spot until StartWalking is called.
        StopWalking();
    }

    public void DisableAIPath()
    {
        aipath.enabled = false;
    }

    public void SetEndReachedDistance(float value)
    {
        aipath.endReachedDistance = value;
    }

    public void StartWalking(Transform target)
    {
        Target = target;
        StartWalking();
    }

    /// <summary>
    /// Returns this so it can be chained with other calls.
    /// </summary>
    public DolphinAStarWalker SetDoOnTargetReached(Action doOnTargetReached)
    {
        aipath.DoOnTargetReached = doOnTargetReached;

        return this;
    }

    public override void SetSpeed(float speed)
    {
        aipath.speed = speed;
    }

    public override void StartWalking()
    {
        aipath.enabled = true;
        transform.parent = null;
    }

    public override void StopWalking()
    {
        Target = null;
        aipath.enabled = false;

        RestoreDefaultParent();

        RestoreDefaultLocalPosition();
    }

    public void StopWalkingWithSettingLocalPosition()
    {
        Target = null;
        RestoreDefaultParent();
        aipath.enabled = false;

        RestoreDefaultParent();

        // Unlike StopWalking, this sets a fixed offset under the parent instead of the recorded
        // local position.
        transform.localPosition = new Vector3(0, 0, -1);
    }
}
