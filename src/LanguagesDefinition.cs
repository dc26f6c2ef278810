/*
 * Asset listing the selectable languages, each with a button label, a logo texture and a
 * SystemLanguage value, plus a default language used when the flag is set.
 */
using UnityEngine;
using MELVILIX;
using Malee;

[CreateAssetMenu(menuName = "ValdaDex/UI/LanguagesDefinition", order = 4)]
public class LanguagesDefinition : ScriptableObject
{
    public bool useDefaultLanguage;
    public SystemLanguage defaultLanguage;


    [Reorderable]
    public LanguageInfosList languages;
}

/// <summary>
/// A concrete subclass so the reorderable list can be serialized.
/// </summary>
[System.Serializable]
public class LanguageInfosList : ReorderableArray <LanguageInfos>{}

[System.Serializable]
public class LanguageInfos
{
    [Header ("显示在按钮上的名字")]
    public string displayName;
    public Texture mandyLogo;
    public SystemLanguage value;
}
