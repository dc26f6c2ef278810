/*
 * Asset holding two lists of treasure-box entries, cartoons and blood cells. Each entry has a
 * title, multi-line content text and a sprite. The two entry types share the same fields but are
 * separate classes.
 */
using System.Collections.Generic;
using UnityEngine;
[CreateAssetMenu (menuName = "ValdaDex/UI/TreasureBoxDefinition", order = 2)]
public class TreasureBoxDefinition : ScriptableObject
{
    public List<CartoonInfos> cartoons;
    public List<BloodCellInfos> BloodCells;
}

[System.Serializable]
public class CartoonInfos
{
    public string title;
    [TextArea]
    public string content;
    public Sprite sprite;
}

[System.Serializable]
public class BloodCellInfos
{
    public string title;
    [TextArea]
    public string content;
    public Sprite sprite;
}
