/*
 * Asset that maps scene names to background sprites; each entry pairs one scene name with one
 * sprite.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using MELVILIX;

[CreateAssetMenu(menuName = "ValdaDex/UI/FileButtonBgsDefinition", order = 4)]
public class FileButtonBgsDefinition : ScriptableObject
{
    public List<FileButtonBgInfos> bgs;
}

[System.Serializable]
public class FileButtonBgInfos
{
    public string sceneName;
    public Sprite sprite;
}
