/*
 * Persists key bindings of EasyInputUtility axes in ConfigData.AxesDicStr. SaveAxes maps each axis
 * name to a JSON list of its positive and negative keys, flattens that map into the string and
 * writes config.sav. RestoreAxes reads the files once per run, parses the string back and assigns
 * keys to axes whose names match.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EIU;

public class SaveEasyInputUtility
{
    //用来保存动作的字典
    [SerializeField]
    public Dictionary<string, string> AxesDic = new Dictionary<string, string>();

    public static SaveEasyInputUtility instance;
    
    //保存用户配置
    public void SaveAxes()
    {
        //遍历所有 axes，每次遍历轴的keycode都转为json,添加进字典
        foreach (EIU_AxisBase axis in EasyInputUtility.instance.Axes)
        {
            List<KeyCode> keyCodeList = new List<KeyCode>();
            keyCodeList.Add(axis.positiveKey);
            keyCodeList.Add(axis.negativeKey);
            string json = JsonUtility.ToJson(new Serialization<KeyCode>(keyCodeList));
            keyCodeList.Clear();
            // Axis names are the keys, so with two axes of the same name the later one's keys are
            // stored.
            if (!AxesDic.Keys.Contains(axis.axisName))
            {
                AxesDic.Add(axis.axisName, json);
            }
            else
            {
                AxesDic[axis.axisName] = json;
            }
        }
        //把字典json化
        ConfigData.instance.AxesDicStr = JsonUtility.ToJson(new Serialization<string, string>(AxesDic));
        // Emptied after flattening; the string in ConfigData is the only copy that persists.
        AxesDic.Clear();
        HandleData.instance.SaveConfigDataAsFile();
    }

    //读取用户配置
    public void RestoreAxes()
    {
        if (HandleData.instance.canReadFileToData)
        {
            HandleData.instance.ReadFileToCollectionData();
            HandleData.instance.ReadFileToConfigData();
            HandleData.instance.ReadFileToLocalConfigData();
            HandleData.instance.canReadFileToData = false;
        }
        
        //读取字典json
        if (!string.IsNullOrEmpty(ConfigData.instance.AxesDicStr))
        {
            // With an empty string AxesDic keeps its current contents, which SaveAxes leaves
            // empty.
            AxesDic = JsonUtility.FromJson<Serialization<string, string>>(ConfigData.instance.AxesDicStr).ToDictionary();
        }
        
        //循环轴个数
        for (int i = 0; i < EasyInputUtility.instance.Axes.Count; i++)
        {
            //循环相应个数的动作
            foreach (var VARIABLE in AxesDic)
            {
                //当是相同的动作名
                if (EasyInputUtility.instance.Axes[i].axisName == VARIABLE.Key)
                {
                    List<KeyCode> keyCodeList = new List<KeyCode>();
                    keyCodeList = JsonUtility.FromJson<Serialization<KeyCode>>(VARIABLE.Value).ToList();
                    // Index 0 is the positive key and 1 the negative, the order SaveAxes wrote
                    // them; axes with no saved entry keep their keys.
                    EasyInputUtility.instance.Axes[i].positiveKey = keyCodeList[0];
                    EasyInputUtility.instance.Axes[i].negativeKey = keyCodeList[1];
                    keyCodeList.Clear();
                }
            }
        }
    }
    
}
