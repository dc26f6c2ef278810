/*
 * Holds a per-controller mapping from each CJoystick.Axis value to a hardware button index, an
 * axis index, an axis multiplier, a display name and a sprite, edited as serialized lists of
 * pairs. CacheData flattens those lists into arrays indexed by the enum's integer value. Every Get
 * accessor reads from those arrays, so CacheData must run before any of them. SetChanged clears
 * the cached flag so a caller knows to rebuild. SaveAsJSON and LoadJSON move the button, axis,
 * multiplier and name lists to and from a JSON file, and LoadJSON rebuilds the cache itself.
 */
using System.Collections.Generic;
using System.IO;
using GartaLio;
using GartaLio.ObmeLio;
using SimpleJSON;
using UnityEngine;

public class CJoystickMap : ScriptableObject
{
    /// <summary>
    /// Key strings shared by SaveAsJSON and LoadJSON; NAME is used both for the map's name and for
    /// each entry's display name.
    /// </summary>
    private const string NAME          = "name";
    private const string TAG_LIST      = "tag_list";
    private const string BUTTONS       = "buttons";
    private const string AXES          = "axes";
    private const string AXIS_MULTIPLIERS = "axis_multipliers";
    private const string NAMES         = "names";
    private const string INPUT         = "input";
    private const string BUTTON        = "button";
    private const string AXIS          = "axis";
    private const string MULTIPLIER    = "multiplier";

    public string           mapName;
    /// <summary>
    /// Editable pair lists, each pairing an Axis with a value; when an Axis appears twice in a
    /// list, only its first pair is ever read.
    /// </summary>
    public AxisAssign[]     buttonList;
    public AxisAssign[]     axisList;
    public AxisMultiplier[] axisMultiplierList;
    public AxisName[]       namesList;
    public AxisSprite[]     spritesList;
    public Sprite           sprite;
    private bool            _cached;
    /// <summary>
    /// Lookup tables built by CacheData, each as long as the number of Axis values; they stay null
    /// until CacheData runs.
    /// </summary>
    private int[]           _buttonsMap;
    private int[]           _axesMap;
    private float[]         _axesMultipliers;
    private string[]        _names;
    private Sprite[]        _axisSprites;
    /// <summary>
    /// Only the Axis values whose button (or axis) index is 0 or more, kept in enum order.
    /// </summary>
    private CJoystick.Axis[]      _buttonList;
    private CJoystick.Axis[]      _axisList;

    public bool cached { get { return _cached; } }

    /// <summary>
    /// Builds every lookup table in one pass over the enum. Indexing by (int)key assumes the Axis
    /// values run from 0 up to one less than their count. An Axis absent from a list gets that
    /// list's default: -1 for button and axis, 1 for multiplier, an empty name and a null sprite.
    /// Example: buttonList {A→0, B→1} and an axisList that mentions only A give _buttonList [A, B]
    /// and _axisList [A].
    /// </summary>
    public void CacheData()
    {
        var keys            = CEnumUtils.GetValues<CJoystick.Axis>();
        _buttonsMap         = new int[keys.Length];
        _axesMap            = new int[keys.Length];
        _axesMultipliers    = new float[keys.Length];
        _names              = new string[keys.Length];
        _axisSprites        = new Sprite[keys.Length];
        var buttonKeys      = new List<CJoystick.Axis>();
        var axisKeys        = new List<CJoystick.Axis>();
        for (int i = 0; i < keys.Length; i++)
        {
            var key = keys[i];
            var keyInt = (int)key;
            var buttonValue = GetValue(buttonList, key);
            _buttonsMap[keyInt] = buttonValue;
            var axisValue = GetValue(axisList, key);
            _axesMap[keyInt] = axisValue;
            _axesMultipliers[keyInt] = GetValue(axisMultiplierList, key);
            _names[keyInt]           = GetValue(namesList, key);
            _axisSprites[keyInt]     = GetValue(spritesList, key);
            // A -1 from GetValue means unassigned, so that key is left out of the key list.
            if (buttonValue >= 0)
            {
                buttonKeys.Add(key);
            }
            if (axisValue >= 0)
            {
                axisKeys.Add(key);
            }
        }
        _buttonList         = buttonKeys.ToArray();
        _axisList           = axisKeys.ToArray();
        _cached             = true;
    }

    /// <summary>
    /// Linear search that returns the first matching pair's index, or -1 when the Axis has no pair;
    /// the overloads below work the same way with their own defaults.
    /// </summary>
    public static int GetValue(AxisAssign[] aList, CJoystick.Axis aKey)
    {
        for (int i = 0; i < aList.Length; i++)
        {
            var assign = aList[i];
            if (assign.axis == aKey)
            {
                return assign.button;
            }
        }
        return -1;
    }

    public static float GetValue(AxisMultiplier[] aList, CJoystick.Axis aKey)
    {
        for (int i = 0; i < aList.Length; i++)
        {
            var assign = aList[i];
            if (assign.axis == aKey)
            {
                return assign.multiplier;
            }
        }
        // A missing multiplier leaves the axis value unscaled.
        return 1f;
    }

    public static string GetValue(AxisName[] aList, CJoystick.Axis aKey)
    {
        for (int i = 0; i < aList.Length; i++)
        {
            var assign = aList[i];
            if (assign.axis == aKey)
            {
                return assign.name;
            }
        }
        return string.Empty;
    }

    public static Sprite GetValue(AxisSprite[] aList, CJoystick.Axis aKey)
    {
        for (int i = 0; i < aList.Length; i++)
        {
            var assign = aList[i];
            if (assign.axis == aKey)
            {
                return assign.sprite;
            }
        }
        return null;
    }
    
    /// <summary>
    /// Returns the cached array itself, so changes made by the caller alter the cache; it is null
    /// before CacheData runs.
    /// </summary>
    public CJoystick.Axis[] GetAxisList()
    {
        return _axisList;
    }

    public CJoystick.Axis[] GetButtonList()
    {
        return _buttonList;
    }

    /// <summary>
    /// These accessors index the cached arrays directly, so CacheData must have run; -1 from
    /// GetButton or GetAxis means the Axis is unassigned.
    /// </summary>
    public int GetButton(CJoystick.Axis aButton)
    {
        return _buttonsMap[(int) aButton];
    }

    public int GetAxis(CJoystick.Axis aAxis)
    {
        return _axesMap[(int) aAxis];
    }

    public float GetAxisMultiplier(CJoystick.Axis aAxis)
    {
        return _axesMultipliers[(int) aAxis];
    }

    public string GetName(CJoystick.Axis aAxis)
    {
        return _names[(int) aAxis];
    }

    public Sprite GetSprite(CJoystick.Axis aAxis)
    {
        return _axisSprites[(int) aAxis];
    }

    /// <summary>
    /// Logs the cached axis and button indices for each Axis value, so it needs CacheData first.
    /// </summary>
    public void PrintMap()
    {
        Debug.Log(mapName);
        Debug.Log("    Axes:");
        for (int i = 0; i < _axesMap.Length; i++)
        {
            Debug.Log("    " + (CJoystick.Axis)i + ": " + _axesMap[i]);
        }
        Debug.Log("    Buttons:");
        for (int i = 0; i < _buttonsMap.Length; i++)
        {
            Debug.Log("    " + (CJoystick.Axis)i + ": " + _buttonsMap[i]);
        }
    }

    /// <summary>
    /// Only clears the flag; the tables keep their contents until CacheData is called again.
    /// </summary>
    public void SetChanged()
    {
        _cached = false;
    }


    /// <summary>
    /// Writes to the file path aDir, replacing any existing file. Each list becomes an array of
    /// objects keyed by the Axis name. spritesList and sprite are not written, and tag_list is
    /// always written empty.
    /// </summary>
    public void SaveAsJSON(string aDir)
    {
        var node             = JSON.Parse("{}");
        node[NAME]           = mapName;
        node[TAG_LIST]       = new JSONArray();
        node[BUTTONS]        = new JSONArray();
        node[AXES]           = new JSONArray();
        node[AXIS_MULTIPLIERS] = new JSONArray();
        node[NAMES]          = new JSONArray();
        var nodeButtons      = node[BUTTONS];
        // Indexing nodeButtons[i] past the end relies on SimpleJSON creating the element when its
        // first field is assigned.
        for (int i = 0; i < buttonList.Length; i++)
        {
            var assign                      = buttonList[i];
            nodeButtons[i][INPUT]           = assign.axis.ToString();
            nodeButtons[i][BUTTON].AsInt    = assign.button;
        }
        var nodeAxis         = node[AXES];
        for (int i = 0; i < axisList.Length; i++)
        {
            var assign                      = axisList[i];
            nodeAxis[i][INPUT]              = assign.axis.ToString();
            // For axis entries, AxisAssign.button holds the axis index, which is stored under the
            // axis key.
            nodeAxis[i][AXIS].AsInt         = assign.button;
        }
        var nodeAxisMul         = node[AXIS_MULTIPLIERS];
        for (int i = 0; i < axisMultiplierList.Length; i++)
        {
            var assign                      = axisMultiplierList[i];
            nodeAxisMul[i][INPUT]           = assign.axis.ToString();
            nodeAxisMul[i][MULTIPLIER].AsFloat = assign.multiplier;
        }
        var nodeNames         = node[NAMES];
        for (int i = 0; i < namesList.Length; i++)
        {
            var assign                      = namesList[i];
            nodeNames[i][INPUT]             = assign.axis.ToString();
            nodeNames[i][NAME]              = assign.name;
        }
        var json = CPrettyJSON.FormatJson(node.ToString());
        File.WriteAllText(aDir, json);
    }

    /// <summary>
    /// Reads the file at aDir and rebuilds the four lists from it. An entry whose input string does
    /// not parse as an Axis value is skipped. Nothing is replaced unless the parse succeeds and the
    /// file has a name. In that case all four lists are swapped in together and CacheData runs,
    /// while spritesList is left as it was.
    /// </summary>
    public void LoadJSON(string aDir)
    {
        var map = JSON.Parse(File.ReadAllText(aDir));
        if (map != null)
        {
            var name        = (string) map[NAME];
            var buttonArray = map[BUTTONS].AsArray;
            var axisArray   = map[AXES].AsArray;
            var axisMulArray= map[AXIS_MULTIPLIERS].AsArray;
            var namesArray  = map[NAMES].AsArray;
            var buttonEntries = new List<AxisAssign>();
            for (int i = 0; i < buttonArray.Count; i++)
            {
                var data    = new AxisAssign();
                var entry   = buttonArray[i];
                // TryParse writes straight into the entry's axis field, and the entry is kept only
                // on success.
                bool success = CEnumUtils.TryParse((string)entry[INPUT], out data.axis);
                if (success)
                {
                    data.button = entry[BUTTON].AsInt;
                    buttonEntries.Add(data);
                }
            }
            var axisEntries = new List<AxisAssign>();
            for (int i = 0; i < axisArray.Count; i++)
            {
                var data    = new AxisAssign();
                var entry   = axisArray[i];
                bool success = CEnumUtils.TryParse((string)entry[INPUT], out data.axis);
                if (success)
                {
                    data.button = entry[AXIS].AsInt;
                    axisEntries.Add(data);
                }
            }
            var axisMulEntries = new List<AxisMultiplier>();
            for (int i = 0; i < axisMulArray.Count; i++)
            {
                var data    = new AxisMultiplier();
                var entry   = axisMulArray[i];
                bool success = CEnumUtils.TryParse((string)entry[INPUT], out data.axis);
                if (success)
                {
                    data.multiplier = entry[MULTIPLIER].AsFloat;
                    axisMulEntries.Add(data);
                }
            }
            var axisNameEntries = new List<AxisName>();
            for (int i = 0; i < namesArray.Count; i++)
            {
                var data    = new AxisName();
                var entry   = namesArray[i];
                bool success = CEnumUtils.TryParse((string)entry[INPUT], out data.axis);
                if (success)
                {
                    data.name = (string) entry[NAME];
                    axisNameEntries.Add(data);
                }
            }
            // This guard stops a file without a name from replacing the current lists.
            if (name != null)
            {
                axisList            = axisEntries.ToArray();
                buttonList          = buttonEntries.ToArray();
                axisMultiplierList  = axisMulEntries.ToArray();
                namesList           = axisNameEntries.ToArray();
                CacheData();
            }
        }
    }


    /// <summary>
    /// Pairs an Axis with an int; the same type serves both the button index list and the axis
    /// index list.
    /// </summary>
    [System.Serializable]
    public class AxisAssign
    {
        public CJoystick.Axis axis;
        public int            button;
    }

    [System.Serializable]
    public class AxisMultiplier
    {
        public CJoystick.Axis axis;
        public float          multiplier;
    }

    [System.Serializable]
    public class AxisName
    {
        public CJoystick.Axis axis;
        public string         name;
    }

    [System.Serializable]
    public class AxisSprite
    {
        public CJoystick.Axis axis;
        public Sprite         sprite;
    }

}
