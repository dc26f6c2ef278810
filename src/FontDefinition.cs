/*
 * Asset mapping system languages to font names and scale factors; fonts are loaded from Resources
 * under fontPath by name. Default loads the definition stored at the Normal path. Font lookups
 * return the first entry for the language, or null when none matches or the loaded resource is not
 * of the requested type.
 */
using System;
using UnityEngine;
using Malee;

[CreateAssetMenu(menuName = "ValdaDex/UI/FontDefinition", order = 4)]
public class FontDefinition : ScriptableObject
{
    public const string fontPath = "Fonts/";
    public const string fontDefinitionPath = "Fonts/FontDefinitions/";
    private const string fontDefinitionDefaultPath = "Fonts/FontDefinitions/Normal";

    [Reorderable]
    public FontForLanguageList fontForLanguageList;

    static public FontDefinition Default()
    {
        return Resources.Load(fontDefinitionDefaultPath, typeof(FontDefinition)) as FontDefinition;
    }

    public Font getFontForLanguage(SystemLanguage language)
    {


        for (int i = 0; i < fontForLanguageList.Count; i++)
        {
            if (fontForLanguageList[i].language == language)
                return Resources.Load(fontPath + fontForLanguageList[i].fontName, typeof(Font)) as Font;
        }

        return null;

    }

    public TMPro.TMP_FontAsset getTMPFontForLanguage(SystemLanguage language)
    {
        for (int i = 0; i < fontForLanguageList.Count; i++)
        {
            if (fontForLanguageList[i].language == language)
                return Resources.Load(fontPath + fontForLanguageList[i].fontName, typeof(TMPro.TMP_FontAsset)) as TMPro.TMP_FontAsset;
        }

        return null;
    }

    /// <summary>
    /// Returns the new language's scale divided by the old one's. A language with no entry counts
    /// as 1, and with duplicate entries the last one wins. For example, old 0.8 and new 1.2 give
    /// 1.5.
    /// </summary>
    public float getRelativeScale(SystemLanguage language, SystemLanguage newLanguage)
    {
        float oldScale = 1;
        float newScale = 1;
        for (int i = 0; i < fontForLanguageList.Count; i++)
        {
            if (fontForLanguageList[i].language == language)
            {
                oldScale = fontForLanguageList[i].scale;
            }

            if (fontForLanguageList[i].language == newLanguage)
            {
                newScale = fontForLanguageList[i].scale;
            }

        }

        return newScale / oldScale;
    }
}

[Serializable]
public class FontForLanguageList : ReorderableArray<FontForLanguage> { }

[Serializable]
public class FontForLanguage
{
    public SystemLanguage language;
    public string fontName;
    public float scale = 1;
}
