/*
 * Asset holding the credits data: a reorderable list of positions, each with bilingual titles, a
 * description and bilingual people entries, plus a reorderable list of thanked companies with
 * Chinese and English icons.
 */
using System.Collections.Generic;
using Malee;
using UnityEngine;
[CreateAssetMenu(menuName = "ValdaDex/UI/CreditsDefinition", order = 6)]
public class CreditsDefinition : ScriptableObject
{
    [Reorderable]
    public CreditList credit;

    [Reorderable]
    public ThanksList thanks;

    /// <summary>
    /// A concrete subclass of the generic array type, so the list can be serialized as a field.
    /// </summary>
    [System.Serializable]
    public class CreditList : ReorderableArray <Position>{}

    [System.Serializable]
    public class Position
    {
        public string ChineseName;
        public string EnglishName;
        [TextArea]public string Describe;
        public List<Name> names = new List<Name>();
    }
    [System.Serializable]
    public class Name
    {
        public string ProfessionCH;
        public string ProfessionEn;
        public string ChineseName;
        public string EnglishName;
    }

    [System.Serializable]
    public class ThanksList : ReorderableArray <Companies>{}

    [System.Serializable]
    public class Companies
    {
        public string ChineseName;
        public string EnglishName;
        public Sprite CH_Icon;
        public Sprite EN_Icon;
    }
}
