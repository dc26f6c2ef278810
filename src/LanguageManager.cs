using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Translates the menus' texts. The keys are the Chinese source texts; each language's table is
/// StreamingAssets/Languages/&lt;language&gt;.json, and a key with no entry reads as itself.
/// </summary>
public class LanguageManager
{
    private static LanguageManager _inst;

    public static LanguageManager inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new LanguageManager();
            }
            return _inst;
        }
    }

    public SystemLanguage currentLanguage = SystemLanguage.Chinese;

    private Dictionary<string, string> table = new Dictionary<string, string>();

    public void LoadLanguage(SystemLanguage language)
    {
        currentLanguage = language;
        table = new Dictionary<string, string>();
        string path = Path.Combine(Path.Combine(Application.streamingAssetsPath, "Languages"), language + ".json");
        if (!File.Exists(path))
        {
            return;
        }
        foreach (Entry entry in JsonUtility.FromJson<Table>(File.ReadAllText(path)).entries)
        {
            table[entry.key] = entry.value;
        }
    }

    public string GetValue(string key)
    {
        string value;
        if (key != null && table.TryGetValue(key, out value))
        {
            return value;
        }
        return key;
    }

    /// <summary>
    /// A language button's display name, as the build's languages definition lists it, or a
    /// SystemLanguage name; anything else is Unknown.
    /// </summary>
    public static SystemLanguage StringToLanguage(string name)
    {
        BuildSettings settings = BuildSettingsLoader.LoadedSettings;
        if (settings != null && settings.languagesDefinition != null)
        {
            foreach (LanguageInfos info in settings.languagesDefinition.languages)
            {
                if (info.displayName == name)
                {
                    return info.value;
                }
            }
        }
        SystemLanguage language;
        return System.Enum.TryParse(name, out language) ? language : SystemLanguage.Unknown;
    }

    [System.Serializable]
    private class Table
    {
        public List<Entry> entries = new List<Entry>();
    }

    [System.Serializable]
    private class Entry
    {
        public string key;
        public string value;
    }
}
