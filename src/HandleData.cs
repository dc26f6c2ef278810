/*
 * Reads and writes four save files under Application.persistentDataPath: a per-save scene file at
 * scenePath, collect.sav, config.sav and local.cfg. Every file uses the same envelope: the target
 * singleton (Data, CollectionData, ConfigData or LocalConfigData) is turned into one JSON string
 * by JsonUtility, and that string alone is written with BinaryFormatter; reading reverses this and
 * overwrites the singleton in place. Because JsonUtility does not write Dictionary fields, each
 * dictionary is flattened into a companion string field through Serialization<,> before saving and
 * rebuilt from that string after loading. CoverFile keeps CollectionData.saveFilesList in step
 * with the scene files on disk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HandleData
{
    /// <summary>
    /// Full path of the current scene save; set by ReadFileToData from a file name or by
    /// SaveGame.Save to a new timestamped file, and used by SaveDataAsFile, ClearFile and
    /// CoverFile.
    /// </summary>
    public string scenePath;

    /// <summary>
    /// collectPath, configPath and localConfigPath are reassigned to fixed names on every save or
    /// read call that uses them.
    /// </summary>
    public string collectPath;

    public string configPath;
    public string localConfigPath;

    /// <summary>
    /// Key under which SaveDataAsFile files guidDic in the per-scene dictionary; SaveGame.Save
    /// copies Data.currentScene into it.
    /// </summary>
    public string sceneName;
    /// <summary>
    /// Checked and cleared by SaveEasyInputUtility.RestoreAxes so the collection and config files
    /// are read only on its first call.
    /// </summary>
    public bool canReadFileToData = true;
    
    /// <summary>
    /// Created by SaveGame.InitHandleData when still null.
    /// </summary>
    public static HandleData instance;

    //存档只含字符串,拒绝其他任何类型
    sealed class StringOnlyBinder : SerializationBinder
    {
        /// <summary>
        /// Throws for every type name it is asked to resolve, so a stream holding any object that
        /// needs a type lookup fails with SerializationException; the lone string each Save method
        /// writes is read back without one.
        /// </summary>
        public override Type BindToType(string assemblyName, string typeName)
        {
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }

    //Save file
    public void SaveDataAsFile()
    {
        // Set before Data is turned into JSON below, so the written JSON carries this path.
        Data.instance.path = scenePath;

        // After a previous save the dictionary is emptied and only its string form remains, so it
        // is rebuilt here; with no string either, saving starts from an empty dictionary.
        if (Data.instance.dataToSaveOfTheScene.Count == 0 && !string.IsNullOrEmpty(Data.instance.dataToSaveOfTheSceneStr))
        {
            Data.instance.dataToSaveOfTheScene = JsonUtility.FromJson<Serialization<string, string>>(Data.instance.dataToSaveOfTheSceneStr).ToDictionary();
        }
        if (Data.instance.dataToSaveOfTheScene.ContainsKey(sceneName))
        {
            // Keys already in guidDic keep their current DescribePath; only keys missing from it
            // are copied from the earlier save of this scene. Example: earlier save holds A and B,
            // guidDic holds B and C, result is A, B (current) and C.
            foreach (var pair in JsonUtility.FromJson<Serialization<string, DescribePath>>(Data.instance.dataToSaveOfTheScene[sceneName]).ToDictionary())
            {
                if (!Data.instance.guidDic.ContainsKey(pair.Key))
                {
                    Data.instance.guidDic.Add(pair.Key, pair.Value);
                }
            }
        }

        string str = JsonUtility.ToJson(new Serialization<string, DescribePath>(Data.instance.guidDic));
        // guidDic is cleared once captured; objects saved earlier for this scene are merged in
        // before capture.
        Data.instance.guidDic.Clear();

        // Adds or replaces this scene's entry; entries of other scenes stay as loaded.
        if (!Data.instance.dataToSaveOfTheScene.ContainsKey(sceneName))
        {
            Data.instance.dataToSaveOfTheScene.Add(sceneName, str);
        }
        else
        {
            Data.instance.dataToSaveOfTheScene[sceneName] = str;
        }
        //读档所用
        Data.instance.dataToSaveOfTheSceneStr = JsonUtility.ToJson(new Serialization<string, string>(Data.instance.dataToSaveOfTheScene));
        // Cleared after flattening into the string; a later read or save rebuilds it from
        // dataToSaveOfTheSceneStr.
        Data.instance.dataToSaveOfTheScene.Clear();

        //该游戏下保存的数据
        string str2 = JsonUtility.ToJson(Data.instance);
        //序列化
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, str2);//将对象序列化为二进制数组 

        //返回二进制数组。 
        byte[] data = ms.ToArray();

        ms.Close();
        ms.Dispose();

        // WriteAllBytes creates the file or replaces its whole content.
        File.WriteAllBytes(scenePath, data);
    }

    //Save file for collection
    public void SaveCollectionDataAsFile()
    {
        // The path is fixed, so every call replaces the same collect.sav.
        collectPath = Application.persistentDataPath + "/collect.sav";
        
        // Each bool dictionary is flattened into its companion string before CollectionData itself
        // is turned into JSON, because the JSON only carries the strings.
        CollectionData.instance.cartoonsStr = JsonUtility.ToJson(new Serialization<string, bool>(CollectionData.instance.cartoons));
        CollectionData.instance.cartoonsStr2 = JsonUtility.ToJson(new Serialization<string, bool>(CollectionData.instance.cartoons2));
        CollectionData.instance.bloodCellsStr = JsonUtility.ToJson(new Serialization<string, bool>(CollectionData.instance.bloodCells));
        CollectionData.instance.cardsStr = JsonUtility.ToJson(new Serialization<string, bool>(CollectionData.instance.cards));
        CollectionData.instance.animationsStr = JsonUtility.ToJson(new Serialization<string, bool>(CollectionData.instance.animations));
        CollectionData.instance.cloakDicStr = JsonUtility.ToJson(new Serialization<string, bool>(CollectionData.instance.cloakDic));
        CollectionData.instance.levelMonstersDic_Die_Str = JsonUtility.ToJson(new Serialization<string, bool>(CollectionData.instance.levelMonstersDic_Die));
        CollectionData.instance.levelMonstersDic_Alive_Str = JsonUtility.ToJson(new Serialization<string, bool>(CollectionData.instance.levelMonstersDic_Alive));
        
        // Two levels: each SceneInfos value becomes its own JSON string in ScenesInfoStrsDic, then
        // that string dictionary is flattened into ScenesInfosDicStr. Keys are added or
        // overwritten but never removed here, so a key dropped from ScenesInfosDic keeps its last
        // stored string.
        foreach (var value in CollectionData.instance.ScenesInfosDic)
        {
            string str = JsonUtility.ToJson(value.Value);

            if (!CollectionData.instance.ScenesInfoStrsDic.ContainsKey(value.Key))
            {
                CollectionData.instance.ScenesInfoStrsDic.Add(value.Key, str);
            }
            else
            {
                CollectionData.instance.ScenesInfoStrsDic[value.Key] = str;
            }
        }
        CollectionData.instance.ScenesInfosDicStr = JsonUtility.ToJson(new Serialization<string, string>(CollectionData.instance.ScenesInfoStrsDic));
        
        // Last flattening step; all companion strings must be filled before CollectionData is
        // serialized just below, or the file would carry their older values.
        CollectionData.instance.scenesStr = JsonUtility.ToJson(new Serialization<string, bool>(CollectionData.instance.scenes));

        //需要保存的数据
        string str2 = JsonUtility.ToJson(CollectionData.instance);
        //序列化
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, str2);//将对象序列化为二进制数组 

        //返回二进制数组。 
        byte[] data = ms.ToArray();

        ms.Close();
        ms.Dispose();

        File.WriteAllBytes(collectPath, data);
    }

    /// <summary>
    /// Writes ConfigData to config.sav with the shared envelope; there is no flattening step, so
    /// callers fill string fields first, as SaveEasyInputUtility.SaveAxes does with AxesDicStr.
    /// </summary>
    public void SaveConfigDataAsFile()
    {
        configPath = Application.persistentDataPath + "/config.sav";

        //该游戏下保存的数据
        string str2 = JsonUtility.ToJson(ConfigData.instance);
        //序列化
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, str2);//将对象序列化为二进制数组 

        //返回二进制数组。 
        byte[] data = ms.ToArray();

        ms.Close();
        ms.Dispose();

        File.WriteAllBytes(configPath, data);
    }
    
    /// <summary>
    /// Same as SaveConfigDataAsFile, for LocalConfigData in local.cfg.
    /// </summary>
    public void SaveLocalConfigDataAsFile()
    {
        localConfigPath = Application.persistentDataPath + "/local.cfg";

        //该游戏下保存的数据
        string str2 = JsonUtility.ToJson(LocalConfigData.instance);
        //序列化
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();
        bf.Serialize(ms, str2);//将对象序列化为二进制数组 

        //返回二进制数组。 
        byte[] data = ms.ToArray();

        ms.Close();
        ms.Dispose();

        File.WriteAllBytes(localConfigPath, data);
    }

    //Load file
    public void ReadFileToData(string fileName)
    {
        // fileName is relative to persistentDataPath, the form CoverFile stores in
        // SaveFileInfos.path; scenePath is updated even if the file is missing, so a later
        // SaveDataAsFile writes to it.
        scenePath = Application.persistentDataPath + "/" + fileName;

        // With no file, Data is left exactly as it was.
        if (File.Exists(scenePath))
        {
            //升级Unity后
            byte[] bytes = File.ReadAllBytes(scenePath);
            if (bytes != null)
            {
                //反序列化
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new StringOnlyBinder();
                MemoryStream ms = new MemoryStream(bytes);

                ms.Position = 0;
                //将读取指针设置到某个位置 
                ms.Seek(0, SeekOrigin.Begin);

                // An empty file skips deserialization and leaves Data unchanged, but the rebuild
                // steps below still run on its current strings.
                if (ms.Length != 0)
                {
                    string str2 = (string)bf.Deserialize(ms);
                    // FromJsonOverwrite only sets fields present in the JSON; fields the file
                    // lacks keep their in-memory values.
                    JsonUtility.FromJsonOverwrite(str2, Data.instance);
                }

                //现在游戏场景叫什么,Data.currentScene 返回的是上一次存档时游戏场景的名字
                string currentScenNowe = SceneManager.GetActiveScene().name;

                //字典不空,Key有正确的值
                if (!string.IsNullOrEmpty(Data.instance.dataToSaveOfTheSceneStr))
                {
                    // Rebuilt only when the string is non-empty; otherwise the dictionary keeps
                    // whatever it held before this call.
                    if (Data.instance.dataToSaveOfTheScene == null)
                    {
                        Data.instance.dataToSaveOfTheScene = new Dictionary<string, string>();
                    }
                    Data.instance.dataToSaveOfTheScene = JsonUtility.FromJson<Serialization<string, string>>(Data.instance.dataToSaveOfTheSceneStr).ToDictionary();
                }

                //不为空字符
                if (!string.IsNullOrEmpty(Data.instance.currentScene))
                {
                    // currentScene here is the scene stored in the file, not the active one; if
                    // that scene has no entry, guidDic is left unchanged.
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
                    // With no stored scene name, both in-memory maps are emptied rather than
                    // rebuilt.
                    Data.instance.dataToSaveOfTheScene.Clear();
                    Data.instance.guidDic.Clear();
                }

                ms.Close();
                ms.Dispose();
            }
        }
    }

    //Load file for collection
    public void ReadFileToCollectionData()
    {
        // Mirror of SaveCollectionDataAsFile: after the overwrite each dictionary is rebuilt from
        // its string, but only when that string is non-empty; an empty string leaves that
        // dictionary as it was.
        collectPath = Application.persistentDataPath + "/collect.sav";

        if (File.Exists(collectPath))
        {
            //升级Unity后
            byte[] bytes = File.ReadAllBytes(collectPath);
            if (bytes != null)
            {
                //反序列化
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new StringOnlyBinder();
                MemoryStream ms = new MemoryStream(bytes);

                ms.Position = 0;
                //将读取指针设置到某个位置 
                ms.Seek(0, SeekOrigin.Begin);

                if (ms.Length != 0)
                {
                    string str2 = (string)bf.Deserialize(ms);
                    // Overwrites CollectionData in place, so its dictionaries are still the
                    // pre-load objects until the rebuild steps below replace them.
                    JsonUtility.FromJsonOverwrite(str2, CollectionData.instance);
                }
                
                if (!string.IsNullOrEmpty(CollectionData.instance.cartoonsStr))
                {
                    if (CollectionData.instance.cartoons == null)
                    {
                        CollectionData.instance.cartoons = new Dictionary<string, bool>();
                    }
                    CollectionData.instance.cartoons = JsonUtility.FromJson<Serialization<string, bool>>(CollectionData.instance.cartoonsStr).ToDictionary();
                }

                if (!string.IsNullOrEmpty(CollectionData.instance.cartoonsStr2))
                {
                    if (CollectionData.instance.cartoons2 == null)
                    {
                        CollectionData.instance.cartoons2 = new Dictionary<string, bool>();
                    }
                    CollectionData.instance.cartoons2 = JsonUtility.FromJson<Serialization<string, bool>>(CollectionData.instance.cartoonsStr2).ToDictionary();
                }
                
                if (!string.IsNullOrEmpty(CollectionData.instance.bloodCellsStr))
                {
                    if (CollectionData.instance.bloodCells == null)
                    {
                        CollectionData.instance.bloodCells = new Dictionary<string, bool>();
                    }
                    CollectionData.instance.bloodCells = JsonUtility.FromJson<Serialization<string, bool>>(CollectionData.instance.bloodCellsStr).ToDictionary();
                }

                if (!string.IsNullOrEmpty(CollectionData.instance.cardsStr))
                {
                    if (CollectionData.instance.cards == null)
                    {
                        CollectionData.instance.cards = new Dictionary<string, bool>();
                    }
                    CollectionData.instance.cards = JsonUtility.FromJson<Serialization<string, bool>>(CollectionData.instance.cardsStr).ToDictionary();
                }

                if (!string.IsNullOrEmpty(CollectionData.instance.animationsStr))
                {
                    if (CollectionData.instance.animations == null)
                    {
                        CollectionData.instance.animations = new Dictionary<string, bool>();
                    }
                    CollectionData.instance.animations = JsonUtility.FromJson<Serialization<string, bool>>(CollectionData.instance.animationsStr).ToDictionary();
                }

                if (!string.IsNullOrEmpty(CollectionData.instance.cloakDicStr))
                {
                    CollectionData.instance.cloakDic = JsonUtility.FromJson<Serialization<string, bool>>(CollectionData.instance.cloakDicStr).ToDictionary();
                }

                if (!string.IsNullOrEmpty(CollectionData.instance.levelMonstersDic_Die_Str))
                {
                    if (CollectionData.instance.levelMonstersDic_Die == null)
                    {
                        CollectionData.instance.levelMonstersDic_Die = new Dictionary<string, bool>();
                    }
                    CollectionData.instance.levelMonstersDic_Die = JsonUtility.FromJson<Serialization<string, bool>>(CollectionData.instance.levelMonstersDic_Die_Str).ToDictionary();
                }

                if (!string.IsNullOrEmpty(CollectionData.instance.levelMonstersDic_Alive_Str))
                {
                    if (CollectionData.instance.levelMonstersDic_Alive == null)
                    {
                        CollectionData.instance.levelMonstersDic_Alive = new Dictionary<string, bool>();
                    }
                    CollectionData.instance.levelMonstersDic_Alive = JsonUtility.FromJson<Serialization<string, bool>>(CollectionData.instance.levelMonstersDic_Alive_Str).ToDictionary();
                }

                if (!string.IsNullOrEmpty(CollectionData.instance.scenesStr))
                {
                    if (CollectionData.instance.scenes == null)
                    {
                        CollectionData.instance.scenes = new Dictionary<string, bool>();
                    }
                    CollectionData.instance.scenes = JsonUtility.FromJson<Serialization<string, bool>>(CollectionData.instance.scenesStr).ToDictionary();
                }

                if (!string.IsNullOrEmpty(CollectionData.instance.ScenesInfosDicStr))
                {
                    if (CollectionData.instance.ScenesInfoStrsDic == null)
                    {
                        CollectionData.instance.ScenesInfoStrsDic = new Dictionary<string, string>();
                    }
                    CollectionData.instance.ScenesInfoStrsDic = JsonUtility.FromJson<Serialization<string, string>>(CollectionData.instance.ScenesInfosDicStr).ToDictionary();
                }
                // Runs even when ScenesInfosDicStr was empty, over whatever ScenesInfoStrsDic
                // holds; each entry adds or replaces one SceneInfos, and keys found only in
                // ScenesInfosDic stay.
                foreach (var value in CollectionData.instance.ScenesInfoStrsDic)
                {
                    // A fresh object per entry, so fields missing from the JSON take SceneInfos
                    // defaults rather than values from an earlier entry.
                    CollectionData.SceneInfos t = new CollectionData.SceneInfos();
                    JsonUtility.FromJsonOverwrite(value.Value, t);

                    if (!CollectionData.instance.ScenesInfosDic.ContainsKey(value.Key))
                    {
                        CollectionData.instance.ScenesInfosDic.Add(value.Key, t);
                    }
                    else
                    {
                        CollectionData.instance.ScenesInfosDic[value.Key] = t;
                    }

                }

                ms.Close();
                ms.Dispose();
            }
        }
    }

    /// <summary>
    /// Reads config.sav into ConfigData in place; string fields such as AxesDicStr are parsed later
    /// by their users.
    /// </summary>
    public void ReadFileToConfigData()
    {
        configPath = Application.persistentDataPath + "/config.sav";

        if (File.Exists(configPath))
        {
            //升级Unity后
            byte[] bytes = File.ReadAllBytes(configPath);
            if (bytes != null)
            {
                //反序列化
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new StringOnlyBinder();
                MemoryStream ms = new MemoryStream(bytes);

                ms.Position = 0;
                //将读取指针设置到某个位置 
                ms.Seek(0, SeekOrigin.Begin);

                if (ms.Length != 0)
                {
                    string str2 = (string)bf.Deserialize(ms);
                    JsonUtility.FromJsonOverwrite(str2, ConfigData.instance);
                }

                ms.Close();
                ms.Dispose();
            }
        }
    }
    
    /// <summary>
    /// Reads local.cfg into LocalConfigData in place; a missing or empty file leaves its current
    /// values.
    /// </summary>
    public void ReadFileToLocalConfigData()
    {
        localConfigPath = Application.persistentDataPath + "/local.cfg";

        if (File.Exists(localConfigPath))
        {
            //升级Unity后
            byte[] bytes = File.ReadAllBytes(localConfigPath);
            if (bytes != null)
            {
                //反序列化
                BinaryFormatter bf = new BinaryFormatter();
                bf.Binder = new StringOnlyBinder();
                MemoryStream ms = new MemoryStream(bytes);

                ms.Position = 0;
                //将读取指针设置到某个位置 
                ms.Seek(0, SeekOrigin.Begin);

                if (ms.Length != 0)
                {
                    string str2 = (string)bf.Deserialize(ms);
                    JsonUtility.FromJsonOverwrite(str2, LocalConfigData.instance);
                }

                ms.Close();
                ms.Dispose();
            }
        }
    }

    /// <summary>
    /// Yields one WaitForSeconds of the given length and then ends; it needs a MonoBehaviour's
    /// StartCoroutine to run, since this class has none.
    /// </summary>
    IEnumerator WaitForSecondsLoad(float second)
    {
        yield return new WaitForSeconds(second);

    }

    //Clear file
    public void ClearFile()
    {
        // Deletes only the file at scenePath; CollectionData.saveFilesList is not touched here.
        File.Delete(scenePath);
    }

    /// <summary>
    /// Builds Year-MM-DD-hh-mm-ss from local time, padding each part below 10 with a leading zero:
    /// month 3 gives 03, minute 45 stays 45. SaveGame.Save uses it to name each scene save file.
    /// </summary>
    public string DateStr()
    {
        int month, day, hour, minute, second;
        string monthStr, dayStr, hourStr, minuteStr, secondStr;

        // DateTime.Now is read once, so every part comes from the same instant.
        DateTime now = DateTime.Now;
        month = now.Month;
        day = now.Day;
        hour = now.Hour;
        minute = now.Minute;
        second = now.Second;

        if (month < 10)
            monthStr = "0" + month;
        else
            monthStr = "" + month;

        if (day < 10)
            dayStr = "0" + day;
        else
            dayStr = "" + day;

        if (hour < 10)
            hourStr = "0" + hour;
        else
            hourStr = "" + hour;

        if (minute < 10)
            minuteStr = "0" + minute;
        else
            minuteStr = "" + minute;

        if (second < 10)
            secondStr = "0" + second;
        else
            secondStr = "" + second;

        string dateStr = now.Year + "-" + monthStr + "-" + dayStr + "-" + hourStr + "-" + minuteStr + "-" + secondStr;
        return dateStr;
    }

    //最新存档
    public void CoverFile()
    {
        // Must run after scenePath is set for the new save, and after SaveGame.Save has filled
        // currentScene and resurrectionPosition in Data, since the new entry copies them.
        CollectionData.SaveFileInfos lastFileInfo = new CollectionData.SaveFileInfos();

        // Strips the folder prefix: persistentDataPath + "/scene-X.sav" becomes "scene-X.sav", the
        // form ReadFileToData expects.
        lastFileInfo.path = instance.scenePath.Replace(Application.persistentDataPath + "/", string.Empty);

        lastFileInfo.currentScene = Data.instance.currentScene;
        lastFileInfo.resurrectionPosition = Data.instance.resurrectionPosition;

        //删除相同的场景的存档
        for (int i = 0; i < CollectionData.instance.saveFilesList.Count; i++)
        {
            //有一个相等
            if (Data.instance.resurrectionPosition == CollectionData.instance.saveFilesList[i].resurrectionPosition && Data.instance.currentScene == CollectionData.instance.saveFilesList[i].currentScene)
            {
                // A match is an older save at the same scene and resurrection point; its file is
                // deleted and its entry removed. Unity's Vector3 == compares within a small
                // tolerance.
                File.Delete(Application.persistentDataPath + "/" + CollectionData.instance.saveFilesList[i].path);
                CollectionData.instance.saveFilesList.Remove(CollectionData.instance.saveFilesList[i]);
                // Removal shifts the next entry into index i, so i is stepped back to test that
                // entry too.
                i--;
            }
        }
        // Each new entry is appended, so index 0 holds the oldest.
        CollectionData.instance.saveFilesList.Add(lastFileInfo);
        // With onlyFourFiles set, a fifth entry drops the oldest: 4 kept, one added, count 5 > 4,
        // the file at index 0 is deleted and its entry removed, back to 4. Only one entry is
        // dropped per call.
        if (CollectionData.instance.saveFilesList.Count > 4 && BuildSettingsLoader.LoadedSettings.onlyFourFiles)
        {
            File.Delete(Application.persistentDataPath + "/" + CollectionData.instance.saveFilesList[0].path);
            CollectionData.instance.saveFilesList.Remove(CollectionData.instance.saveFilesList[0]);
        }
    }
}
