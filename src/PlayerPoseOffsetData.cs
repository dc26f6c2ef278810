using System;
using UnityEngine;

/// <summary>
/// One pose's body offsets from the grip line, looked up by name in PlayerPoseOffset.
/// </summary>
[Serializable]
public class PlayerPoseOffsetData
{
    public string name;
    public bool showGizmos;
    public Color gizmosColor;
    public float toHands;
    public float toWall;
    public float toFeet;
    public float toLeft;
    public float toRight;
}
