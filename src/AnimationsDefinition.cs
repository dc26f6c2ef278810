/*
 * Asset holding a list of animation entries, each pairing a number and a title with a preview
 * sprite and a video clip.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

[CreateAssetMenu(menuName = "ValdaDex/UI/AnimationsDefinition", order = 3)]
public class AnimationsDefinition : ScriptableObject
{
    public List<AnimationsInfos> animations;
}

[System.Serializable]
public class AnimationsInfos
{
    public int number;

    public string title;

    public Sprite sprite;

    public VideoClip videoClip;
}
