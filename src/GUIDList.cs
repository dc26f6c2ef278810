/*
 * Shared singleton map from string keys to GameObjects.
 */
using System.Collections.Generic;
using UnityEngine;

public class GUIDList
{
    public Dictionary<string, GameObject> guidDictionary = new Dictionary<string, GameObject>();

    public static GUIDList instance;
}
