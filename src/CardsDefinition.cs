/*
 * Asset storing card entries in a reorderable list. Each card has a number, a title, multi-line
 * content and a sprite, and the pickup dialog matches cards by title.
 */
using UnityEngine;
using Malee;

[CreateAssetMenu(menuName = "ValdaDex/UI/CardsDefinition", order = 5)]
public class CardsDefinition : ScriptableObject
{
    [Reorderable]
    public CardInfosList cards;
}

[System.Serializable]
public class CardInfosList : ReorderableArray<CardInfos>
{
}

[System.Serializable]
public class CardInfos
{
    public int number;

    public string title;

    [TextArea]
    public string content;

    public Sprite sprite;
}
