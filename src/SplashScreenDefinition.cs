/*
 * Asset listing splash logos in order, each with a sprite and how long it is shown.
 */
using UnityEngine;
using System.Collections.Generic;

[CreateAssetMenu(menuName = "ValdaDex/UI/SplashScreenDefinition")]
public class SplashScreenDefinition : ScriptableObject
{
    public List < SplashScreenSprite > logos;
}

[System.Serializable]
public class SplashScreenSprite
{
    public Sprite logo;
    public float duration;
}
