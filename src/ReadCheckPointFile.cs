/*
 * Loads a save from a Resources text asset into the shared Data object, then starts that save's
 * scene. The bytes hold one binary-serialized JSON string that overwrites Data.instance. The
 * per-scene dictionary is rebuilt from its string form, and the guid table for the current scene
 * is taken from it. Two flags are set, and the director loads the scene named in the data.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using System.IO;
using System;
using UnityEngine.SceneManagement;
public class ReadCheckPointFile : MonoBehaviour
{
    public static bool developerIsReadingFile;

    //read save file,
    public static void DeveloperReadFile(string parPath)
    {
        
        // A missing asset returns at once, so neither flag is set and no scene loads.
        TextAsset asset = Resources.Load<TextAsset>(parPath);
        if (asset == null)
        {
            return;
        }
        byte[] bytes = asset.bytes;
        //1. Read File
    
        if (bytes != null)
        {
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            // BindToType rejects every type lookup, so a stream that asks for any object type
            // fails instead of building it.
            binaryFormatter.Binder = new StringOnlyBinder();
            MemoryStream mem = new MemoryStream(bytes);
            mem.Position = 0;
            mem.Seek(0, SeekOrigin.Begin);

            string fromJsonData;
            // An empty stream skips the overwrite, and the Data fields it would have set keep
            // their current values.
            if (mem.Length != 0)
            {
                fromJsonData = (string)binaryFormatter.Deserialize(mem);
                // FromJsonOverwrite sets only the fields present in the JSON and leaves the others
                // on the existing Data object untouched.
                JsonUtility.FromJsonOverwrite(fromJsonData, Data.instance);
            }

            string temp = SceneManager.GetActiveScene().name;
            if (!string.IsNullOrEmpty(Data.instance.dataToSaveOfTheSceneStr))
            {
                if (Data.instance.dataToSaveOfTheScene == null)
                {
                    Data.instance.dataToSaveOfTheScene = new Dictionary<string, string>();
                }
                // The dictionary is rebuilt from its string form, because the JSON carries it only
                // as a string field.
                Data.instance.dataToSaveOfTheScene = JsonUtility.FromJson<Serialization<string, string>>(Data.instance.dataToSaveOfTheSceneStr).ToDictionary();
            }

            if (!string.IsNullOrEmpty(Data.instance.currentScene))
            {
                // The guid table is replaced only when the current scene has an entry, so with no
                // entry it keeps its earlier contents.
                if (Data.instance.dataToSaveOfTheScene.ContainsKey(Data.instance.currentScene))
                {
                    if (Data.instance.guidDic == null)
                    {
                        Data.instance.guidDic = new Dictionary<string, DescribePath>();
                    }
                    Data.instance.guidDic = JsonUtility.FromJson<Serialization<string, DescribePath>>(Data.instance.dataToSaveOfTheScene[Data.instance.currentScene]).ToDictionary();
                }
            }
            else
            {
                Data.instance.dataToSaveOfTheScene.Clear();
                Data.instance.guidDic.Clear();
            }

            mem.Close();
            mem.Dispose();
        }

        // The flag is set even when the asset's bytes were null and nothing was read.
        developerIsReadingFile = true;

        Data.instance.startGameOnMainMenu = true;
        // The scene that loads is whatever currentScene holds after the overwrite, usually the one
        // stored in the file.
        Const.director.loadScene(Data.instance.currentScene);
    }

    //save files only hold a serialized string, so no object type may be bound
    private sealed class StringOnlyBinder : System.Runtime.Serialization.SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            throw new System.Runtime.Serialization.SerializationException("Unexpected type in save data: " + typeName);
        }
    }
}
