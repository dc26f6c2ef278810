/*
 * Maps input devices to TMP sprite assets. The mapping is configured as a serialized list of
 * device names and parsed into a dictionary the first time it is needed.
 */
using ZenviMex;
using TMPro;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "ValdaDex/UI/InputAssetDefinition", order = 3)]
public class InputAssetDefinition : ScriptableObject {

    public List<InputAsset> inputAssets;

    /// <summary>
    /// Stays null until first use. After that it is never rebuilt, so later edits to inputAssets
    /// are not seen.
    /// </summary>
    private Dictionary<HardInputManager.InputDevice, TMP_SpriteAsset> dictCached;

    public TMP_SpriteAsset getAsset(HardInputManager.InputDevice device) {
        createCache();
        // The indexer throws KeyNotFoundException for a device that is not listed.
        return dictCached[device];
    }

    public bool Contains(TMP_SpriteAsset spriteAsset) {

        if (spriteAsset == null) return false;

        createCache();
        return dictCached.ContainsValue(spriteAsset);
    }

    void createCache() {
        if (dictCached == null) {
            dictCached = new Dictionary<HardInputManager.InputDevice, TMP_SpriteAsset>();

            foreach (var input in inputAssets) {
                // Enum.Parse throws for a name that is not an InputDevice member, and Add throws
                // on a repeated name.
                dictCached.Add((HardInputManager.InputDevice)System.Enum.Parse(typeof(HardInputManager.InputDevice), input.inputDeviceName), input.spriteAsset);
            }
        }
    }
}

[System.Serializable]
public class InputAsset {
    public string inputDeviceName;
    public TMP_SpriteAsset spriteAsset;
}
