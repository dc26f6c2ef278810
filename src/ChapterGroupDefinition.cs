/*
 * Asset describing a chapter group: the names of its first scene and credit scene, plus an
 * inspector-reorderable list of chapters, each with a scene name, display name and hidden flag.
 */
using System;
using UnityEngine;
using Malee;

[CreateAssetMenu(menuName = "ValdaDex/UI/ChapterGroupDefinition", order = 1)]
public class ChapterGroupDefinition : ScriptableObject
{
    public string firstSceneName;
    public string creditSceneName;
    [Reorderable]
    public ChapterDefList chapters;

}
[Serializable]
public class ChapterDefList : ReorderableArray<ChapterDef> { }
[Serializable]
public class ChapterDef
{
    public string sceneName;
    public string displayName;
    /// <summary>
    /// ChapterMenuController skips chapters marked hidden when it builds its buttons.
    /// </summary>
    public bool hidden;

}
