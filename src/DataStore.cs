/*
 * Saves and restores the runtime state of one GameObject's components through a shared save model
 * keyed by a GUID. In play mode, Awake snapshots the object's components, registers a scene path
 * in a static map, makes sure the save singletons exist and, unless the object is saved alone,
 * spawns a linked trigger object. Saving runs LoadPropertyToDataStore, which packs PlayMaker FSM
 * variables, Transform position and rotation, and public fields marked with DataStoreSaveAttribute
 * into per-component JSON inside describePath, then SaveDataStoreToData, which files describePath
 * under the GUID in Data.instance.guidDic. Loading runs the other way from OnEnable: ReadNew may
 * first load the latest scene file into Data, then ReadToDataStoreFromData finds this object's
 * entry and ReadToComponentFromDataStore writes the values back. The six temp dictionaries are
 * scratch buffers shared by both directions and are emptied after each use.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using System.IO;
using System.Reflection;
using UnityEngine;
using HutongGames.PlayMaker;
using UnityEngine.SceneManagement;

/// <summary>
/// ExecuteInEditMode makes Unity call Awake and OnEnable in the editor as well, but both bodies sit
/// inside Application.isPlaying checks, so nothing is registered, loaded or spawned outside play
/// mode.
/// </summary>
[ExecuteInEditMode]
public class DataStore : MonoBehaviour
{
    /// <summary>
    /// Primary key for this object's entry in Data.instance.guidDic; the field initializer draws a
    /// new random GUID, and both SaveDataStoreToData and ReadToDataStoreFromData look the entry up
    /// by this exact string.
    /// </summary>
    [Header("Guid")]
    public string guid = Guid.NewGuid().ToString();
    /// <summary>
    /// Earlier GUIDs for this object, tried by ReadToDataStoreFromData only when guid itself has no
    /// entry. That branch reads Length before anything else, so the array must not be null once the
    /// exact GUID lookup fails.
    /// </summary>
    public string[] historyGuids;
    //存储数据的字典
    [HideInInspector]
    public DescribePath describePath = new DescribePath();
    /// <summary>
    /// Static map from scene path, as built by InitPathName, to DataStore, shared by every
    /// instance. Each instance's Awake empties it before registering itself, so at any moment it
    /// holds only the entries added since the most recent Awake.
    /// </summary>
    public static Dictionary<string, DataStore> dataMap = new Dictionary<string, DataStore>();

    /// <summary>
    /// Names of this object and its ancestors, filled leaf-first by GetParent and reversed by
    /// InitPathName. It is cleared only in Awake, so a second InitPathName call without that clear
    /// would append the whole chain again and build a longer path.
    /// </summary>
    private List<string> pathMap = new List<string>();
    /// <summary>
    /// Snapshot of every component on this GameObject taken in Awake; save and restore both walk
    /// only this list, so a component added after Awake is neither saved nor restored.
    /// </summary>
    private List<Component> behaviours = new List<Component>();

    /// <summary>
    /// Scratch buffers, one per supported value type, that collect name/value pairs for a single
    /// component at a time. LoadPropertyToDataStore flushes each non-empty buffer to JSON and
    /// clears it before the next component; ReadToComponentFromDataStore replaces them with freshly
    /// deserialized dictionaries and clears them all at the end.
    /// </summary>
    public Dictionary<string, float> float_TempDic = new Dictionary<string, float>();
    public Dictionary<string, string> string_TempDic = new Dictionary<string, string>();
    public Dictionary<string, int> int_TempDic = new Dictionary<string, int>();
    public Dictionary<string, bool> bool_TempDic = new Dictionary<string, bool>();
    public Dictionary<string, Vector3> vector3_TempDic = new Dictionary<string, Vector3>();
    public Dictionary<string, Quaternion> quaternion_TempDic = new Dictionary<string, Quaternion>();

    /// <summary>
    /// Scene-qualified hierarchy path such as Level1/Root/Puzzle/Box, set by InitPathName.
    /// SaveDataStoreToData copies it into describePath.path, and ReadToDataStoreFromData compares
    /// against it as the last-resort match.
    /// </summary>
    [Header("游戏对象的路径")]
    public string objPath;
    /// <summary>
    /// When set, Awake adds this object to AllDataStores.instance.allAloneDataStores and
    /// CreateTrigger is not called for it.
    /// </summary>
    [Header("不属于谜题块的勾选此项")]
    public bool isAloneSave;
    /// <summary>
    /// Governs both directions: LoadPropertyToDataStore writes the world-space position only while
    /// this is set, and ReadToComponentFromDataStore applies a stored position only while it is
    /// set, so clearing it also ignores a position already in the save.
    /// </summary>
    [Header("是否保存此游戏对象的位置")]
    public bool isSavePosition;
    /// <summary>
    /// Same rule for world-space rotation, stored under the name rotation.
    /// </summary>
    [Header("是否保存此游戏对象的旋转")]
    public bool isSaveRotation;
    /// <summary>
    /// Object spawned by CreateTrigger for DataStores not saved alone; its DataStoreSaveToTrigger
    /// component holds a reference back to this instance.
    /// </summary>
    [HideInInspector]
    public GameObject trigger_DataStore;

    /// <summary>
    /// Set to true once ReadToComponentFromDataStore has applied saved values; OnEnable checks it
    /// so a later disable and re-enable does not apply the save a second time.
    /// </summary>
    private bool ifReadFromFile = false;

    // 判断读取存档时，是使用读取新存档的方法，还是读取本地包含数据文件的存档
    public static int judgePath = 0;

    /// <summary>
    /// Becomes true the first time a history GUID supplies describePath; after that,
    /// ReadToDataStoreFromData skips the history branch and, if guid still has no entry, falls
    /// through to the path match.
    /// </summary>
    bool getDescribePath = false;

    /// <summary>
    /// Setup order matters here: behaviours is filled before anything can save or restore, and
    /// every singleton is created before AllDataStores.instance and HandleData.instance are used
    /// further down. Each Init call creates its singleton only when the static instance is null, so
    /// the first DataStore to wake creates them and later ones reuse them.
    /// </summary>
    private void Awake()
    {
        if (Application.isPlaying)
        {
            // 清除此前版本DataStore.dataMap和DataStore.behaviours，防止重复读取出现问题
            pathMap.Clear();
            behaviours.Clear();
            // 不清除此前版本DataStore.dataMap和DataStore.behaviours容易报错：switch key of fsm datastore not found. the guid is......
            DataStore.dataMap.Clear();

            // Must come first because save and restore only ever visit components recorded in
            // behaviours.
            ForeachMonoBehaviours();
            // 获取路径
            InitPathName();
            // 设置三个类的数据
            InitData();
            InitHandleData();
            InitAllDataStores();

            InitCollectionData();

            InitConfigData();
            InitLocalConfigData();

            // 把本身独立保存的游戏对象进行添加
            if (isAloneSave)
            {
                // Relies on InitAllDataStores having created the singleton a few lines above.
                AllDataStores.instance.allAloneDataStores.Add(this);
            }

            // canReadFileToData is a one-shot gate shared by all DataStores: the first Awake that
            // sees it true loads the collection, config and local config files into the singletons
            // created above, then lowers the flag so later Awakes skip the reads.
            if (HandleData.instance.canReadFileToData)
            {
                HandleData.instance.ReadFileToCollectionData();
                HandleData.instance.ReadFileToConfigData();
                HandleData.instance.ReadFileToLocalConfigData();
                // 保证所有游戏对象DataStroe.Awake加载完了文件
                HandleData.instance.canReadFileToData = false;      // 保证所有游戏对象DataStroe.Awake加载完了文件
            }

            if (!isAloneSave)
            {
                // Every DataStore that is not saved alone gets its own trigger, placed at this
                // object's position as it is during Awake.
                CreateTrigger();
            }
        }
    }

    /// <summary>
    /// Restores saved state when the object becomes active in play mode. Restoring only happens
    /// when a ReadArchivesController is in the scene, the controller reports both a save file and a
    /// request to read it, and this instance has not restored before.
    /// </summary>
    private void OnEnable()
    {
        if (Application.isPlaying)
        {
            // Unless the game was started from the main menu, ReadNew loads the newest save into
            // Data before the checks below; every DataStore's OnEnable repeats this load.
            if (!Data.instance.startGameOnMainMenu)
            {
                ReadNew();
            }

            // FindObjectOfType returns null when no controller is present, in which case nothing
            // is restored into this object's components, whatever ReadNew loaded into Data.
            ReadArchivesController readArchivesController = FindObjectOfType<ReadArchivesController>();

            if (readArchivesController != null)
            {
                // 且传送正常进入游戏，
                if (!ReadCheckPointFile.developerIsReadingFile)
                {
                    // 仅第一次运行时判断
                    if (judgePath == 0)
                    {
                        // The static judgePath caches the first outcome for all DataStores: 1 when
                        // a file existed at Data.instance.path on the first check, 2 when it did
                        // not. With 2, Data is cleared here and this and later OnEnable calls that
                        // reach this check return before restoring.
                        if (File.Exists(Data.instance.path))
                        {
                            judgePath = 1;
                        }
                        else
                        {
                            judgePath = 2;
                            Data.instance.ClearData();
                            return;
                        }
                    }
                    else if (judgePath == 2)
                    {
                        return;
                    }

                    // A resurrectionPosition of exactly Vector3.zero is treated as no save to
                    // continue from; any other value marks the controller as having a file.
                    if (Data.instance.resurrectionPosition != Vector3.zero)
                    {
                        readArchivesController.ifHaveFile = true;
                    }
                    else
                    {
                        readArchivesController.ifHaveFile = false;
                    }
                }
                else
                {
                    // 开发者重复游戏读取存档；场景加载后执行场景中游戏对象DataStore.OnEnable后，
                    // 直接读取存档
                    readArchivesController.ifHaveFile = true;
                }

                // All three conditions must hold; ifReadFromFile stops a second restore for this
                // object, and ifCompletedReadArchives is raised after each object that does
                // restore.
                if (readArchivesController.ifHaveFile && readArchivesController.ifReadArchives && !ifReadFromFile)
                {
                    ReadToDataStoreFromData();
                    readArchivesController.ifCompletedReadArchives = true;
                }
            }
        }
    }

    /// <summary>
    /// Loads the latest save file from Application.persistentDataPath into Data, unless the build
    /// settings disable saving. A file named exactly scene.sav is first renamed to a scene- name
    /// with a date suffix, and the whole search then starts again from scratch.
    /// </summary>
    public void ReadNew()
    {
        BuildSettings loadedSettings = BuildSettingsLoader.LoadedSettings;

        // A null settings object is treated as saving allowed.
        if (loadedSettings != null && loadedSettings.disableSave)
        {
            return;
        }

        string path = Application.persistentDataPath;
        // 防止误操作bug，读最新存档
        if (System.IO.Directory.Exists(path))
        {
            DirectoryInfo dirInfo = new DirectoryInfo(path);
            // Files are scanned from the end in name order, so the newest dated "scene*" file is
            // the one read, and any directory depth counts.
            FileInfo[] fileInfos = dirInfo.GetFiles("*", SearchOption.AllDirectories).OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase).ToArray();

            // The prefix test below is case-sensitive while the sort ignores case, so a name such
            // as Scene-a.sav still takes part in the ordering but is never chosen.
            for (int i = fileInfos.Length - 1; i >= 0; i--)
            {
                if (fileInfos[i].Name.StartsWith("scene"))
                {
                    // 有Auto命名的存档，则重新创建一个scene.sav
                    if (fileInfos[i].Name == "scene.sav")
                    {
                        // The new name is placed in the root of persistentDataPath even when the
                        // found file sat in a subfolder. File.Move throws IOException if a file
                        // with that name already exists there.
                        string str_NewPath = Application.persistentDataPath + "/scene-" + HandleData.instance.DateStr() + ".sav";
                        File.Move(fileInfos[i].FullName, str_NewPath);

                        // The recursive call rescans the directory after the rename, and the break
                        // stops this loop, whose file list no longer matches the disk.
                        ReadNew();
                        break;
                    }
                    else
                    {
                        // Data is cleared before loading so values left from earlier reads are
                        // dropped; only the file name, not its full path, is handed to
                        // ReadFileToData.
                        Data.instance.ClearData();
                        HandleData.instance.ReadFileToData(fileInfos[i].Name);
                        break;
                    }
                }
            }
        }
    }

    // 把Data.cs存在在这里
    public void InitData()
    {
        // Each Init method below follows the same lazy pattern: the singleton is created only when
        // its static instance is null, so repeated calls from every DataStore's Awake keep the
        // first instance.
        if (Data.instance == null)
        {
            Data.instance = new Data();
        }
    }
    public void InitCollectionData()
    {
        if (CollectionData.instance == null)
        {
            CollectionData.instance = new CollectionData();
        }
    }
    public void InitHandleData()
    {
        if (HandleData.instance == null)
        {
            HandleData.instance = new HandleData();
        }
    }
    public void InitAllDataStores()
    {
        if (AllDataStores.instance == null)
        {
            AllDataStores.instance = new AllDataStores();
        }
    }
    public void InitConfigData()
    {
        if (ConfigData.instance == null)
        {
            ConfigData.instance = new ConfigData();
        }
    }
    public void InitLocalConfigData()
    {
        if (LocalConfigData.instance == null)
        {
            LocalConfigData.instance = new LocalConfigData();
        }
    }

    //获取该物体上所有组件
    void ForeachMonoBehaviours()
    {
        // GetComponents of type Component includes Transform and any PlayMakerFSM, which is why
        // save and restore check for those two types before falling back to reflection.
        Component[] array = gameObject.GetComponents<Component>();
        foreach (Component item in array)
        {
            behaviours.Add(item);
        }
    }
    //获取路径
    public Transform GetParent(Transform child)
    {
        // Walks from child up to the root, appending each name to pathMap leaf-first; the return
        // value is always null, so the method is used only for that side effect.
        if (child == null) return null;

        pathMap.Add(string.Format(child.name));
        Transform parent = child.parent;

        if (parent != null)
        {
            return GetParent(parent);
        }
        return null;
    }
    //通过路径写法为每个对象赋值名字
    public void InitPathName()
    {
        // Example: Box under Puzzle under Root in scene Level1 leaves pathMap as Box, Puzzle,
        // Root; after Reverse the joined path is Level1/Root/Puzzle/Box.
        GetParent(transform);
        pathMap.Reverse();
        string str;
        str = gameObject.scene.name + "/" + string.Join("/", pathMap.ToArray());
        string name = UpdateRepeateName(str);

        if (name != string.Empty)
        {
            // A DataStore already stored under the same path is replaced, so when two objects have
            // identical paths the later one stays in dataMap while both keep the same objPath.
            if (dataMap.ContainsKey(name))
            {
                dataMap[name] = this;
            }
            else
            {
                dataMap.Add(name, this);
            }
            // objPath changes only when a name is registered, and it is the value
            // describePath.path receives on save.
            objPath = name;
        }
    }

    /// <summary>
    /// Returns true only when name is already mapped to this very instance; a name held by a
    /// different DataStore counts as free.
    /// </summary>
    public bool CheckRepeate(string name)
    {
        if (dataMap.ContainsKey(name) && dataMap[name] == this)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Produces a name this instance does not already own in dataMap. All digits in the name are
    /// joined and incremented, all non-digits are joined, and the number goes at the end. Example:
    /// Level2/Box3 yields digits 23 and text Level/Box, giving Level/Box24; a name with no digits
    /// such as Main/Box becomes Main/Box1 and is checked again.
    /// </summary>
    public string UpdateRepeateName(string name)
    {
        if (!CheckRepeate(name)) return name;
        // Both alternatives in this pattern match the same single digit characters; every match is
        // one character, appended to newStr in order of appearance.
        string pattern = @"\d|[0-9]";
        string newStr = string.Empty;
        MatchCollection matches = Regex.Matches(name, pattern);
        matches.Cast<Match>().Select(m => m.Value).ToList().ForEach(i => newStr += i);

        if (newStr == string.Empty)
        {
            string tempStr = name + "1";

            return UpdateRepeateName(tempStr);
        }

        // The second pattern collects every non-digit in order, so separators such as slashes stay
        // but digits lose their original positions.
        string pattern2 = @"\D|[^0-9]";
        // int.Parse throws OverflowException when the joined digits exceed the int range, for
        // example a name carrying ten nines.
        string newNum = (int.Parse(newStr) + 1).ToString();
        string newStr1 = string.Empty;

        MatchCollection matches2 = Regex.Matches(name, pattern2);
        matches2.Cast<Match>().Select(m => m.Value).ToList().ForEach(i => newStr1 += i);

        // A name made only of digits, such as 123, comes back as just the incremented number, 124.
        if (newStr1 == string.Empty)
            return newNum;

        string tempStr2 = newStr1 + newNum;

        // If the renumbered name is also owned by this instance, the method recurses and
        // increments again.
        if (CheckRepeate(tempStr2)) return UpdateRepeateName(tempStr2);
        return tempStr2;
    }


    //记录该物体的游戏状态
    public void LoadPropertyToDataStore()
    {
        // Each component writes under one key: the FSM name for a PlayMakerFSM, otherwise the
        // component's type name. Two FSMs sharing a name, or two components of one type, therefore
        // write to the same key, and the later one in behaviours overwrites the earlier for each
        // value type it has.
        foreach (Component item in behaviours)
        {
            string objName = item.GetType().Name;
            string str = objName;
            //针对Playmaker的处理
            if (item.GetType() == typeof(PlayMakerFSM))
            {
                PlayMakerFSM tempFsm = item as PlayMakerFSM;
                //获取Playmaker的fsm名，需要根据这个来判断获取的数据对应哪个组件
                str = tempFsm.Fsm.Name;

                //Float
                NamedVariable[] floatVariables = tempFsm.FsmVariables.GetNamedVariables(VariableType.Float);

                //Playmaker中只有数值类型和数组类型可以不显示在Inspector面板中，为了不重写playmaker源码，故采用在名称前加_显示作区别不显示在Inspector的变量
                //搜索游戏对象组件中需要保存的参数，并进行添加
                foreach (NamedVariable value in floatVariables)
                {
                    // Values are rebuilt from each variable's ToString text, so float.Parse,
                    // int.Parse and bool.Parse must accept that text or the whole save throws
                    // partway through.
                    if (value.ShowInInspector)
                    {
                        float new_Value = float.Parse(value.ToString());
                        string name = value.Name;
                        if (!float_TempDic.ContainsKey(name))
                        {
                            float_TempDic.Add(name, new_Value);
                        }
                        else
                        {
                            //保证游戏对象组件的参数的新值
                            float_TempDic[name] = new_Value;
                        }
                    }
                }
                //当游戏对象组件中有需要保存的参数时，把参数添加到datastore的Json数据中
                if (float_TempDic.Keys.Count != 0)
                {
                    // The inner JSON holds one component's float name/value pairs and is stored as
                    // a string under the component key; the buffer is cleared afterward so the
                    // next FSM starts empty.
                    if (!describePath.comp_FloatVar_Val.ContainsKey(str))
                    {
                        describePath.comp_FloatVar_Val.Add(str, JsonUtility.ToJson(new Serialization<string, float>(float_TempDic)));
                    }
                    else
                    {
                        describePath.comp_FloatVar_Val[str] = JsonUtility.ToJson(new Serialization<string, float>(float_TempDic));
                    }
                    float_TempDic.Clear();
                }
                //String
                NamedVariable[] stringVariables = tempFsm.FsmVariables.GetNamedVariables(VariableType.String);
                foreach (NamedVariable value in stringVariables)
                {
                    if (value.ShowInInspector)
                    {
                        string new_Value = value.ToString();
                        string name = value.Name;
                        if (!string_TempDic.ContainsKey(name))
                        {
                            string_TempDic.Add(name, new_Value);
                        }
                        else
                        {
                            //保证游戏对象组件的参数的新值
                            string_TempDic[name] = new_Value;
                        }
                    }
                }
                //当游戏对象组件中有需要保存的参数时，把参数添加到datastore的Json数据中
                if (string_TempDic.Keys.Count != 0)
                {
                    if (!describePath.comp_StringVar_Val.ContainsKey(str))
                    {
                        describePath.comp_StringVar_Val.Add(str, JsonUtility.ToJson(new Serialization<string, string>(string_TempDic)));
                    }
                    else
                    {
                        describePath.comp_StringVar_Val[str] = JsonUtility.ToJson(new Serialization<string, string>(string_TempDic));
                    }
                    string_TempDic.Clear();
                }
                //Int
                NamedVariable[] intVariables = tempFsm.FsmVariables.GetNamedVariables(VariableType.Int);
                foreach (NamedVariable value in intVariables)
                {
                    if (value.ShowInInspector)
                    {
                        int new_Value = int.Parse(value.ToString());
                        string name = value.Name;
                        if (!int_TempDic.ContainsKey(name))
                        {
                            int_TempDic.Add(name, new_Value);
                        }
                        else
                        {
                            //保证游戏对象组件的参数的新值
                            int_TempDic[name] = new_Value;
                        }
                    }
                }
                //当游戏对象组件中有需要保存的参数时，把参数添加到datastore的Json数据中
                if (int_TempDic.Keys.Count != 0)
                {
                    if (!describePath.comp_IntVar_Val.ContainsKey(str))
                    {
                        describePath.comp_IntVar_Val.Add(str, JsonUtility.ToJson(new Serialization<string, int>(int_TempDic)));
                    }
                    else
                    {
                        describePath.comp_IntVar_Val[str] = JsonUtility.ToJson(new Serialization<string, int>(int_TempDic));
                    }
                    int_TempDic.Clear();
                }
                //Bool
                NamedVariable[] boolVariables = tempFsm.FsmVariables.GetNamedVariables(VariableType.Bool);
                foreach (NamedVariable value in boolVariables)
                {
                    if (value.ShowInInspector)
                    {
                        bool new_Value = bool.Parse(value.ToString());
                        string name = value.Name;
                        if (!bool_TempDic.ContainsKey(name))
                        {
                            bool_TempDic.Add(name, new_Value);
                        }
                        else
                        {
                            //保证游戏对象组件的参数的新值
                            bool_TempDic[name] = new_Value;
                        }
                    }
                }
                //当游戏对象组件中有需要保存的参数时，把参数添加到datastore的Json数据中
                if (bool_TempDic.Keys.Count != 0)
                {
                    if (!describePath.comp_BoolVar_Val.ContainsKey(str))
                    {
                        describePath.comp_BoolVar_Val.Add(str, JsonUtility.ToJson(new Serialization<string, bool>(bool_TempDic)));
                    }
                    else
                    {
                        describePath.comp_BoolVar_Val[str] = JsonUtility.ToJson(new Serialization<string, bool>(bool_TempDic));
                    }
                    bool_TempDic.Clear();
                }
                //Vector3
                NamedVariable[] vector3Variables = tempFsm.FsmVariables.GetNamedVariables(VariableType.Vector3);
                foreach (NamedVariable value in vector3Variables)
                {
                    if (value.ShowInInspector)
                    {
                        // Vector3Parse and QuaternionParse expect the parenthesized,
                        // comma-separated form that ToString produces for these variables.
                        Vector3 new_Value = Vector3Parse(value.ToString());
                        string name = value.Name;
                        if (!vector3_TempDic.ContainsKey(name))
                        {
                            vector3_TempDic.Add(name, new_Value);
                        }
                        else
                        {
                            //保证游戏对象组件的参数的新值
                            vector3_TempDic[name] = new_Value;
                        }
                    }
                }
                //当游戏对象组件中有需要保存的参数时，把参数添加到datastore的Json数据中
                if (vector3_TempDic.Keys.Count != 0)
                {
                    if (!describePath.comp_Vector3Var_Val.ContainsKey(str))
                    {
                        describePath.comp_Vector3Var_Val.Add(str, JsonUtility.ToJson(new Serialization<string, Vector3>(vector3_TempDic)));
                    }
                    else
                    {
                        describePath.comp_Vector3Var_Val[str] = JsonUtility.ToJson(new Serialization<string, Vector3>(vector3_TempDic));
                    }
                    vector3_TempDic.Clear();
                }
                //Quaternion
                NamedVariable[] quaternionVariables = tempFsm.FsmVariables.GetNamedVariables(VariableType.Quaternion);
                foreach (NamedVariable value in quaternionVariables)
                {
                    if (value.ShowInInspector)
                    {
                        Quaternion value_Quaternion = QuaternionParse(value.ToString());
                        string name = value.Name;
                        if (!quaternion_TempDic.ContainsKey(name))
                        {
                            quaternion_TempDic.Add(name, value_Quaternion);
                        }
                        else
                        {
                            //保证游戏对象组件的参数的新值
                            quaternion_TempDic[name] = value_Quaternion;
                        }
                    }
                }
                //当游戏对象组件中有需要保存的参数时，把参数添加到datastore的Json数据中
                if (quaternion_TempDic.Keys.Count != 0)
                {
                    if (!describePath.comp_QuaternionVar_Val.ContainsKey(str))
                    {
                        describePath.comp_QuaternionVar_Val.Add(str, JsonUtility.ToJson(new Serialization<string, Quaternion>(quaternion_TempDic)));
                    }
                    else
                    {
                        describePath.comp_QuaternionVar_Val[str] = JsonUtility.ToJson(new Serialization<string, Quaternion>(quaternion_TempDic));
                    }
                    quaternion_TempDic.Clear();
                }
            }
            //Transform
            else if (item.GetType() == typeof(Transform))
            {
                Transform tempTransfrom = item as Transform;
                // The Transform's key is its type name, Transform, and the world-space position is
                // stored under the fixed name position.
                if (isSavePosition)
                {
                    string name = "position";
                    Vector3 new_Value = tempTransfrom.position;
                    if (!vector3_TempDic.ContainsKey(name))
                    {
                        vector3_TempDic.Add(name, new_Value);
                    }
                    else
                    {
                        vector3_TempDic[name] = new_Value;
                    }
                }
                // This flush sits outside the isSavePosition check, but the buffer is empty on
                // arrival, so nothing is written when position saving is off.
                if (vector3_TempDic.Keys.Count != 0)
                {
                    if (!describePath.comp_Vector3Var_Val.ContainsKey(str))
                    {
                        describePath.comp_Vector3Var_Val.Add(str, JsonUtility.ToJson(new Serialization<string, Vector3>(vector3_TempDic)));
                    }
                    else
                    {
                        describePath.comp_Vector3Var_Val[str] = JsonUtility.ToJson(new Serialization<string, Vector3>(vector3_TempDic));
                    }
                    vector3_TempDic.Clear();
                }

                // Rotation follows the same pattern under the name rotation, flushed into the
                // Quaternion dictionary with the same Transform key.
                if(isSaveRotation)
                {
                    string name = "rotation";
                    Quaternion new_Value = tempTransfrom.rotation;
                    if (!quaternion_TempDic.ContainsKey(name))
                    {
                        quaternion_TempDic.Add(name, new_Value);
                    }
                    else
                    {
                        quaternion_TempDic[name] = new_Value;
                    }
                }
                if (quaternion_TempDic.Keys.Count != 0)
                {
                    if (!describePath.comp_QuaternionVar_Val.ContainsKey(str))
                    {
                        describePath.comp_QuaternionVar_Val.Add(str, JsonUtility.ToJson(new Serialization<string, Quaternion>(quaternion_TempDic)));
                    }
                    else
                    {
                        describePath.comp_QuaternionVar_Val[str] = JsonUtility.ToJson(new Serialization<string, Quaternion>(quaternion_TempDic));
                    }
                    quaternion_TempDic.Clear();
                }
            }
            else
            {
                //Get all members of the monobehavior 1获取所有得public参数
                FieldInfo[] FieldInfos = item.GetType().GetFields();
                // GetFields with no binding flags returns only public fields, instance and static,
                // so a private field is never saved even when it carries DataStoreSaveAttribute.
                foreach (System.Reflection.FieldInfo t_field in FieldInfos)
                {
                    object value = t_field.GetValue(item);
                    string name = t_field.Name;
                    object[] customAttibutes = t_field.GetCustomAttributes(typeof(DataStoreSaveAttribute), false);
                    //如果参数前加了这个，那么就去拿保存
                    if (customAttibutes.Length != 0)
                    {
                        // Only fields marked with DataStoreSaveAttribute reach this type switch;
                        // each value is unboxed with a cast that matches the field type just
                        // checked.
                        if (t_field.FieldType == typeof(string))
                        {
                            if (!string_TempDic.ContainsKey(name))
                            {
                                string_TempDic.Add(name, (string)value);
                            }
                            else
                            {
                                string_TempDic[name] = (string)value;
                            }
                        }
                        else if (t_field.FieldType == typeof(int))
                        {
                            if (!int_TempDic.ContainsKey(name))
                            {
                                int_TempDic.Add(name, (int)value);
                            }
                            else
                            {
                                int_TempDic[name] = (int)value;
                            }
                        }
                        else if (t_field.FieldType == typeof(float))
                        {
                            if (!float_TempDic.ContainsKey(name))
                            {
                                float_TempDic.Add(name, (float)value);
                            }
                            else
                            {
                                float_TempDic[name] = (float)value;
                            }
                        }
                        else if (t_field.FieldType == typeof(bool))
                        {
                            if (!bool_TempDic.ContainsKey(name))
                            {
                                bool_TempDic.Add(name, (bool)value);
                            }
                            else
                            {
                                bool_TempDic[name] = (bool)value;
                            }
                        }
                        else if (t_field.FieldType == typeof(Vector3))
                        {
                            Vector3 temp = (Vector3)value;
                            // Vector3 fields are copied component by component into
                            // SerializableVector3 and cast back to Vector3 before buffering,
                            // mirroring the cast used on restore.
                            SerializableVector3 new_Value = new SerializableVector3(temp.x, temp.y, temp.z);
                            if (!vector3_TempDic.ContainsKey(name))
                            {
                                vector3_TempDic.Add(name, (Vector3)new_Value);
                            }
                            else
                            {
                                vector3_TempDic[name] = (Vector3)new_Value;
                            }
                        }
                        else if (t_field.FieldType == typeof(Quaternion))
                        {
                            Quaternion temp = (Quaternion)value;
                            SerializableQuaternion new_Value = new SerializableQuaternion(temp.x, temp.y, temp.z, temp.w);
                            if (!quaternion_TempDic.ContainsKey(name))
                            {
                                quaternion_TempDic.Add(name, (Quaternion)new_Value);
                            }
                            else
                            {
                                quaternion_TempDic[name] = (Quaternion)new_Value;
                            }
                        }
                        else
                        {
                            // Marked fields of any other type are skipped with a log message and
                            // never reach the JSON.
                            Debug.Log("只保存 string、int、float、bool、vector3、quaternion类型参数");
                        }
                    }
                }
                // After all fields are scanned, each non-empty buffer is written under the
                // component's type name and cleared, the same way as for FSMs.
                if (string_TempDic.Keys.Count != 0)
                {
                    if (!describePath.comp_StringVar_Val.ContainsKey(str))
                    {
                        describePath.comp_StringVar_Val.Add(str, JsonUtility.ToJson(new Serialization<string, string>(string_TempDic)));
                    }
                    else
                    {
                        describePath.comp_StringVar_Val[str] = JsonUtility.ToJson(new Serialization<string, string>(string_TempDic));
                    }
                    string_TempDic.Clear();
                }
                if (int_TempDic.Keys.Count != 0)
                {
                    if (!describePath.comp_IntVar_Val.ContainsKey(str))
                    {
                        describePath.comp_IntVar_Val.Add(str, JsonUtility.ToJson(new Serialization<string, int>(int_TempDic)));
                    }
                    else
                    {
                        describePath.comp_IntVar_Val[str] = JsonUtility.ToJson(new Serialization<string, int>(int_TempDic));
                    }
                    int_TempDic.Clear();
                }
                if (float_TempDic.Keys.Count != 0)
                {
                    if (!describePath.comp_FloatVar_Val.ContainsKey(str))
                    {
                        describePath.comp_FloatVar_Val.Add(str, JsonUtility.ToJson(new Serialization<string, float>(float_TempDic)));
                    }
                    else
                    {
                        describePath.comp_FloatVar_Val[str] = JsonUtility.ToJson(new Serialization<string, float>(float_TempDic));
                    }
                    float_TempDic.Clear();
                }
                if (bool_TempDic.Keys.Count != 0)
                {
                    if (!describePath.comp_BoolVar_Val.ContainsKey(str))
                    {
                        describePath.comp_BoolVar_Val.Add(str, JsonUtility.ToJson(new Serialization<string, bool>(bool_TempDic)));
                    }
                    else
                    {
                        describePath.comp_BoolVar_Val[str] = JsonUtility.ToJson(new Serialization<string, bool>(bool_TempDic));
                    }
                    bool_TempDic.Clear();
                }
                if (vector3_TempDic.Keys.Count != 0)
                {
                    if (!describePath.comp_Vector3Var_Val.ContainsKey(str))
                    {
                        describePath.comp_Vector3Var_Val.Add(str, JsonUtility.ToJson(new Serialization<string, Vector3>(vector3_TempDic)));
                    }
                    else
                    {
                        describePath.comp_Vector3Var_Val[str] = JsonUtility.ToJson(new Serialization<string, Vector3>(vector3_TempDic));
                    }
                    vector3_TempDic.Clear();
                }
                if (quaternion_TempDic.Keys.Count != 0)
                {
                    if (!describePath.comp_QuaternionVar_Val.ContainsKey(str))
                    {
                        describePath.comp_QuaternionVar_Val.Add(str, JsonUtility.ToJson(new Serialization<string, Quaternion>(quaternion_TempDic)));
                    }
                    else
                    {
                        describePath.comp_QuaternionVar_Val[str] = JsonUtility.ToJson(new Serialization<string, Quaternion>(quaternion_TempDic));
                    }
                    quaternion_TempDic.Clear();
                }
            }
        }
        //当prefab中有需要保存的参数时，对每个组件根据其参数类型进行了Json化，但是整个datastore还是需要一次整体的Json化，该系列if语句即是解决此问题
        if (describePath.comp_FloatVar_Val.Keys.Count != 0)
        {
            // The outer JSON maps component key to inner JSON string, giving a string-in-string
            // layout that is unpacked in two stages on load. An empty dictionary leaves the
            // previous JsonString value in place rather than clearing it.
            describePath.JsonString_comp_FloatVar_Val = JsonUtility.ToJson(new Serialization<string, string>(describePath.comp_FloatVar_Val));
        }
        if (describePath.comp_StringVar_Val.Keys.Count != 0)
        {
            describePath.JsonString_comp_StringVar_Val = JsonUtility.ToJson(new Serialization<string, string>(describePath.comp_StringVar_Val));
        }
        if (describePath.comp_IntVar_Val.Keys.Count != 0)
        {
            describePath.JsonString_comp_IntVar_Val = JsonUtility.ToJson(new Serialization<string, string>(describePath.comp_IntVar_Val));
        }
        if (describePath.comp_BoolVar_Val.Keys.Count != 0)
        {
            describePath.JsonString_comp_BoolVar_Val = JsonUtility.ToJson(new Serialization<string, string>(describePath.comp_BoolVar_Val));
        }
        if (describePath.comp_Vector3Var_Val.Keys.Count != 0)
        {
            describePath.JsonString_comp_Vector3Var_Val = JsonUtility.ToJson(new Serialization<string, string>(describePath.comp_Vector3Var_Val));
        }
        if (describePath.comp_QuaternionVar_Val.Keys.Count != 0)
        {
            describePath.JsonString_comp_QuaternionVar_Val = JsonUtility.ToJson(new Serialization<string, string>(describePath.comp_QuaternionVar_Val));
        }
    }

    //记录游戏状态，并把DataStore中的数据保存到Data
    public void SaveComponentToDataStoreAndDataStoreToData()
    {
        // Order matters: describePath must be refreshed from the components before it is filed
        // under the GUID, or the stored entry would hold stale values.
        LoadPropertyToDataStore();
        SaveDataStoreToData();
    }

    //把DataStore中的数据读取到Data中
    public void ReadToDataStoreFromData()
    {
        //防止guid字典为空
        if(Data.instance.guidDic == null)
        {
            // Creates the dictionary when missing so the lookups below never run against null.
            Data.instance.guidDic = new Dictionary<string, DescribePath>();
        }
        //如果完全匹配游戏对象
        if (Data.instance.guidDic.ContainsKey(guid))
        {
            // Lookup priority: the exact guid first, then any history GUID, then an entry whose
            // stored path equals objPath.
            describePath = Data.instance.guidDic[guid];
        }

        else if (historyGuids.Length > 0 && !getDescribePath && historyGuids.Any(Data.instance.guidDic.ContainsKey))
        {
            // 根据guid读取数据失败，尝试用历史guid读取

            foreach (string key in historyGuids)
            {
                // Every matching history key overwrites describePath, so the match furthest down
                // historyGuids is the one used.
                if (Data.instance.guidDic.ContainsKey(key))
                {
                    describePath = Data.instance.guidDic[key];
                    getDescribePath = true;
                }
            }
        }

        // 如果重复了或者读取的文件里没有
        else
        {
            // 不能用objPath做键，因为有可能因为用户对一些谜题进行动态改变，比如隐藏或显示，当此谜题块保存游戏后，此谜题的父级对象失活，导致此谜题块对象的objPath获取不到它的父级对象，其父级对象的objPath会发生改变。依据guid则不会存在此问题
            // 尝试修复guid丢失的DataStore

            foreach (DescribePath value in Data.instance.guidDic.Values)
            {
                // 防止guid发生改变(虽说指定游戏对象的guid真正发生改变的概率很低)
                // 游戏对象ObjPath一样，则读取描述符；
                if (value.path == objPath)
                {
                    // The path fallback also keeps the last match in dictionary enumeration order;
                    // if no stored path equals objPath, describePath keeps whatever it held before
                    // this call.
                    describePath = value;
                }
            }
        }


        // First unpacking stage: each outer JSON string becomes the component-key to inner-JSON
        // dictionary again; a string equal to string.Empty leaves that dictionary as it was.
        if (describePath.JsonString_comp_FloatVar_Val != string.Empty)
        {
            describePath.comp_FloatVar_Val = JsonUtility.FromJson<Serialization<string, string>>(describePath.JsonString_comp_FloatVar_Val).ToDictionary();
        }
        if (describePath.JsonString_comp_StringVar_Val != string.Empty)
        {
            describePath.comp_StringVar_Val = JsonUtility.FromJson<Serialization<string, string>>(describePath.JsonString_comp_StringVar_Val).ToDictionary();
        }
        if (describePath.JsonString_comp_IntVar_Val != string.Empty)
        {
            describePath.comp_IntVar_Val = JsonUtility.FromJson<Serialization<string, string>>(describePath.JsonString_comp_IntVar_Val).ToDictionary();
        }
        if (describePath.JsonString_comp_BoolVar_Val != string.Empty)
        {
            describePath.comp_BoolVar_Val = JsonUtility.FromJson<Serialization<string, string>>(describePath.JsonString_comp_BoolVar_Val).ToDictionary();
        }
        if (describePath.JsonString_comp_Vector3Var_Val != string.Empty)
        {
            describePath.comp_Vector3Var_Val = JsonUtility.FromJson<Serialization<string, string>>(describePath.JsonString_comp_Vector3Var_Val).ToDictionary();
        }
        if (describePath.JsonString_comp_QuaternionVar_Val != string.Empty)
        {
            describePath.comp_QuaternionVar_Val = JsonUtility.FromJson<Serialization<string, string>>(describePath.JsonString_comp_QuaternionVar_Val).ToDictionary();
        }
        // Second stage: decodes the inner JSON per component, writes the values, then empties the
        // dictionaries just rebuilt.
        ReadToComponentFromDataStore();
    }

    //把数据读取到游戏对象中
    public void ReadToComponentFromDataStore()
    {
        // Walks the same behaviours list with the same keys LoadPropertyToDataStore used, so
        // values come back only to components whose FSM name or type name match the saved ones;
        // variables or fields absent from the saved JSON keep their current values.
        foreach (Component item in behaviours)
        {
            string objName = item.GetType().Name;
            if (item.GetType() == typeof(PlayMakerFSM))
            {
                PlayMakerFSM tempFsm = item as PlayMakerFSM;
                string str = tempFsm.Fsm.Name;
                //Float
                if (describePath.comp_FloatVar_Val.ContainsKey(str))
                {
                    float_TempDic = JsonUtility.FromJson<Serialization<string, float>>(describePath.comp_FloatVar_Val[str]).ToDictionary();
                    NamedVariable[] floatVariables = tempFsm.FsmVariables.GetNamedVariables(VariableType.Float);
                    for (int i = 0; i < floatVariables.Length; i++)
                    {
                        // Only ShowInInspector variables are written, matching the ones that were
                        // saved; the cast to FsmFloat relies on GetNamedVariables having returned
                        // Float variables only.
                        if (floatVariables[i].ShowInInspector)
                        {
                            string name = floatVariables[i].Name;
                            if (float_TempDic.ContainsKey(name))
                            {
                                (floatVariables[i] as FsmFloat).Value = float_TempDic[name];
                            }
                        }
                    }
                }
                //String
                if (describePath.comp_StringVar_Val.ContainsKey(str))
                {
                    string_TempDic = JsonUtility.FromJson<Serialization<string, string>>(describePath.comp_StringVar_Val[str]).ToDictionary();
                    NamedVariable[] stringVariables = tempFsm.FsmVariables.GetNamedVariables(VariableType.String);
                    for (int i = 0; i < stringVariables.Length; i++)
                    {
                        if (stringVariables[i].ShowInInspector)
                        {
                            string name = stringVariables[i].Name;
                            if (string_TempDic.ContainsKey(name))
                            {
                                (stringVariables[i] as FsmString).Value = string_TempDic[name];
                            }
                        }
                    }
                }
                //Int
                if (describePath.comp_IntVar_Val.ContainsKey(str))
                {
                    int_TempDic = JsonUtility.FromJson<Serialization<string, int>>(describePath.comp_IntVar_Val[str]).ToDictionary();
                    NamedVariable[] intVariables = tempFsm.FsmVariables.GetNamedVariables(VariableType.Int);
                    for (int i = 0; i < intVariables.Length; i++)
                    {
                        if (intVariables[i].ShowInInspector)
                        {
                            string name = intVariables[i].Name;
                            if (int_TempDic.ContainsKey(name))
                            {
                                (intVariables[i] as FsmInt).Value = int_TempDic[name];
                            }
                        }
                    }
                }
                //Bool
                if (describePath.comp_BoolVar_Val.ContainsKey(str))
                {
                    bool_TempDic = JsonUtility.FromJson<Serialization<string, bool>>(describePath.comp_BoolVar_Val[str]).ToDictionary();
                    NamedVariable[] boolVariables = tempFsm.FsmVariables.GetNamedVariables(VariableType.Bool);
                    for (int i = 0; i < boolVariables.Length; i++)
                    {
                        if (boolVariables[i].ShowInInspector)
                        {
                            string name = boolVariables[i].Name;
                            if (bool_TempDic.ContainsKey(name))
                            {
                                (boolVariables[i] as FsmBool).Value = bool_TempDic[name];
                            }
                        }
                    }
                }
                //Vector3
                if (describePath.comp_Vector3Var_Val.ContainsKey(str))
                {
                    vector3_TempDic = JsonUtility.FromJson<Serialization<string, Vector3>>(describePath.comp_Vector3Var_Val[str]).ToDictionary();
                    NamedVariable[] vector3Variables = tempFsm.FsmVariables.GetNamedVariables(VariableType.Vector3);
                    for (int i = 0; i < vector3Variables.Length; i++)
                    {
                        if (vector3Variables[i].ShowInInspector)
                        {
                            string name = vector3Variables[i].Name;
                            if (vector3_TempDic.ContainsKey(name))
                            {
                                (vector3Variables[i] as FsmVector3).Value = vector3_TempDic[name];
                            }
                        }
                    }
                }
                //Quaternion
                if (describePath.comp_QuaternionVar_Val.ContainsKey(str))
                {
                    quaternion_TempDic = JsonUtility.FromJson<Serialization<string, Quaternion>>(describePath.comp_QuaternionVar_Val[str]).ToDictionary();
                    NamedVariable[] quaternion = tempFsm.FsmVariables.GetNamedVariables(VariableType.Quaternion);
                    for (int i = 0; i < quaternion.Length; i++)
                    {
                        if (quaternion[i].ShowInInspector)
                        {
                            string name = quaternion[i].Name;
                            if (quaternion_TempDic.ContainsKey(name))
                            {
                                (quaternion[i] as FsmQuaternion).Value = quaternion_TempDic[name];
                            }
                        }
                    }
                }
            }
            //Transform
            else if (item.GetType() == typeof(Transform))
            {
                Transform tempTransfrom = item as Transform;
                // Both the stored entry and the isSavePosition flag are required, so turning the
                // flag off ignores a position that is already in the save.
                if (describePath.comp_Vector3Var_Val.ContainsKey(objName) && isSavePosition)
                {
                    vector3_TempDic = JsonUtility.FromJson<Serialization<string, Vector3>>(describePath.comp_Vector3Var_Val[objName]).ToDictionary();
                    string name = "position";
                    if (vector3_TempDic.ContainsKey(name))
                    {
                        tempTransfrom.position = vector3_TempDic[name];
                    }
                }

                if (describePath.comp_QuaternionVar_Val.ContainsKey(objName) && isSaveRotation)
                {
                    quaternion_TempDic = JsonUtility.FromJson<Serialization<string, Quaternion>>(describePath.comp_QuaternionVar_Val[objName]).ToDictionary();
                    string name = "rotation";
                    if (quaternion_TempDic.ContainsKey(name))
                    {
                        tempTransfrom.rotation = quaternion_TempDic[name];
                    }
                }
            }
            else
            {
                //Get all members of the monobehavior 1获取所有得public参数
                FieldInfo[] FieldInfos = item.GetType().GetFields();
                // The field scan is repeated here; the component's JSON is deserialized again for
                // each marked field, and a field missing from it is left untouched.
                foreach (System.Reflection.FieldInfo t_field in FieldInfos)
                {
                    object value = t_field.GetValue(item);
                    string name = t_field.Name;
                    object[] customAttibutes = t_field.GetCustomAttributes(typeof(DataStoreSaveAttribute), false);
                    //如果参数前加了这个，那么就去拿保存
                    if (customAttibutes.Length != 0)
                    {
                        if (t_field.FieldType == typeof(string))
                        {
                            if (describePath.comp_StringVar_Val.ContainsKey(objName))
                            {
                                string_TempDic = JsonUtility.FromJson<Serialization<string, string>>(describePath.comp_StringVar_Val[objName]).ToDictionary();
                                if (string_TempDic.ContainsKey(name))
                                {
                                    t_field.SetValue(item, string_TempDic[name]);
                                }
                            }
                        }
                        else if (t_field.FieldType == typeof(int))
                        {
                            if (describePath.comp_IntVar_Val.ContainsKey(objName))
                            {
                                int_TempDic = JsonUtility.FromJson<Serialization<string, int>>(describePath.comp_IntVar_Val[objName]).ToDictionary();
                                if (int_TempDic.ContainsKey(name))
                                {
                                    t_field.SetValue(item, int_TempDic[name]);
                                }
                            }
                        }
                        else if (t_field.FieldType == typeof(float))
                        {
                            if (describePath.comp_FloatVar_Val.ContainsKey(objName))
                            {
                                float_TempDic = JsonUtility.FromJson<Serialization<string, float>>(describePath.comp_FloatVar_Val[objName]).ToDictionary();
                                if (float_TempDic.ContainsKey(name))
                                {
                                    t_field.SetValue(item, float_TempDic[name]);
                                }
                            }
                        }
                        else if (t_field.FieldType == typeof(bool))
                        {
                            if (describePath.comp_BoolVar_Val.ContainsKey(objName))
                            {
                                bool_TempDic = JsonUtility.FromJson<Serialization<string, bool>>(describePath.comp_BoolVar_Val[objName]).ToDictionary();
                                if (bool_TempDic.ContainsKey(name))
                                {
                                    t_field.SetValue(item, bool_TempDic[name]);
                                }
                            }
                        }
                        else if (t_field.FieldType == typeof(Vector3))
                        {
                            if (describePath.comp_Vector3Var_Val.ContainsKey(objName))
                            {
                                vector3_TempDic = JsonUtility.FromJson<Serialization<string, Vector3>>(describePath.comp_Vector3Var_Val[objName]).ToDictionary();
                                if (vector3_TempDic.ContainsKey(name))
                                {
                                    // Stored vectors are cast to SerializableVector3 and rebuilt
                                    // as a Vector3 before SetValue, reversing the conversion done
                                    // on save.
                                    SerializableVector3 temp = (SerializableVector3)vector3_TempDic[name];
                                    Vector3 new_Value = new Vector3(temp.x, temp.y, temp.z);
                                    t_field.SetValue(item, new_Value);
                                }
                            }
                        }
                        else if (t_field.FieldType == typeof(Quaternion))
                        {
                            if (describePath.comp_QuaternionVar_Val.ContainsKey(objName))
                            {
                                quaternion_TempDic = JsonUtility.FromJson<Serialization<string, Quaternion>>(describePath.comp_QuaternionVar_Val[objName]).ToDictionary();
                                if (quaternion_TempDic.ContainsKey(name))
                                {
                                    SerializableQuaternion temp = (SerializableQuaternion)quaternion_TempDic[name];
                                    Quaternion new_Value = new Quaternion(temp.x, temp.y, temp.z, temp.w);
                                    t_field.SetValue(item, new_Value);
                                }
                            }
                        }
                        else
                        {
                            // Unsupported field types are skipped with a log message, as on save.
                            Debug.Log("只保存 string、int、float、bool类型参数");
                        }
                    }
                }
            }
        }
        // Marks this instance as restored so OnEnable will not apply the save again.
        ifReadFromFile = true;

        // The buffers were replaced by deserialized dictionaries above, so clearing them leaves
        // the stored JSON untouched and lets the next save start with empty buffers.
        float_TempDic.Clear();
        string_TempDic.Clear();
        int_TempDic.Clear();
        bool_TempDic.Clear();
        vector3_TempDic.Clear();
        quaternion_TempDic.Clear();

        // The per-component dictionaries in describePath are emptied after use, while its
        // JsonString fields are left as they are.
        describePath.comp_FloatVar_Val.Clear();
        describePath.comp_StringVar_Val.Clear();
        describePath.comp_IntVar_Val.Clear();
        describePath.comp_BoolVar_Val.Clear();
        describePath.comp_Vector3Var_Val.Clear();
        describePath.comp_QuaternionVar_Val.Clear();
    }

    //自定义的转换方法
    public Vector3 Vector3Parse(string name)
    {
        // Example: (1.00, 2.00, 3.00) loses its parentheses, splits on commas into three parts,
        // and float.Parse accepts the leading spaces, giving (1, 2, 3). Fewer than three parts
        // throws IndexOutOfRangeException.
        name = name.Replace("(", string.Empty).Replace(")", string.Empty);
        string[] strs = name.Split(',');
        return new Vector3(float.Parse(strs[0]), float.Parse(strs[1]), float.Parse(strs[2]));
    }
    public Quaternion QuaternionParse(string name)
    {
        // Same approach with four parts taken in x, y, z, w order, matching Quaternion's
        // constructor.
        name = name.Replace("(", string.Empty).Replace(")", string.Empty);
        string[] strs = name.Split(',');
        return new Quaternion(float.Parse(strs[0]), float.Parse(strs[1]), float.Parse(strs[2]), float.Parse(strs[3]));
    }
    /// <summary>
    /// Spawns the Prefabs/Trigger_DataStore resource at this object's position, names it Trigger_
    /// followed by this GameObject's name, and hands it this DataStore.
    /// </summary>
    private void CreateTrigger()
    {
        //不知道为什么NullReferenceException: Object reference not set to an instance of an object，只能用Resources.Load
        trigger_DataStore = Instantiate((GameObject)Resources.Load("Prefabs/Trigger_DataStore"));
        trigger_DataStore.name = "Trigger_" + name;
        trigger_DataStore.transform.position = transform.position;

        // The prefab must carry a DataStoreSaveToTrigger component, or this line throws before the
        // link is made.
        trigger_DataStore.GetComponent<DataStoreSaveToTrigger>().dataStore = this;
    }

    /// <summary>
    /// Files describePath in Data.instance.guidDic under guid, inserting or replacing. Unlike
    /// ReadToDataStoreFromData it does not create guidDic, so the dictionary must already exist;
    /// the path is stamped first so the path fallback on load can find this entry.
    /// </summary>
    public void SaveDataStoreToData()
    {
        describePath.path = objPath;

        // 防止被多个相同的字典键添加，进而造成bug
        if (!Data.instance.guidDic.ContainsKey(guid))
        {
            Data.instance.guidDic.Add(guid, describePath);
        }
        else
        {
            Data.instance.guidDic[guid] = describePath;
        }
    }

    /// <summary>
    /// Same lazy singleton pattern as the other Init methods; GUIDList.instance must exist before
    /// JudgmentUseGUID is called.
    /// </summary>
    public void InitGUIDList()
    {
        if (GUIDList.instance == null)
        {
            GUIDList.instance = new GUIDList();
        }
    }
    /// <summary>
    /// Claims str for this GameObject in the shared GUID list. Returns true when the key was free
    /// and is added now, already belonged to this object, or held a null entry, which this object
    /// then takes over; returns false only when a different non-null object holds it.
    /// </summary>
    public bool JudgmentUseGUID(string str)
    {
        if(GUIDList.instance.guidDictionary.Keys.Contains(str))
        {
            // 当游戏对象不是相应的逻辑，进行修改
            if(GUIDList.instance.guidDictionary[str] != gameObject)
            {
                // 当游戏对象德字典中没有对应的游戏对象，则添加键
                if(GUIDList.instance.guidDictionary[str] == null)
                {
                    GUIDList.instance.guidDictionary[str] = gameObject;
                    return true;
                }
                return false;
            }
            // 为了防止检查器出现报错
            if(!GUIDList.instance.guidDictionary.Keys.Contains(str))
            {
                GUIDList.instance.guidDictionary.Add(str, gameObject);
            }
            return true;
        }
        // Key not present yet: it is added for this object and the claim succeeds.
        GUIDList.instance.guidDictionary.Add(str, gameObject);
        return true;
    }
}
