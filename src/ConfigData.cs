/*
 * Holds the player's settings in one static instance: version, language index, difficulty, saved
 * axes text, and five volume or sensitivity values that each start at 10.
 */
using System.Collections.Generic;      //Allows us to use Lists.
using UnityEngine;
using UnityEngine.UI;

public class ConfigData
{
    public static ConfigData instance;

    [SerializeField]
    public string versionNumber;

    [SerializeField]
    public int languageSerialNumber;

    [SerializeField]
    public int difficulty;

    [SerializeField]
    public string AxesDicStr;

    [SerializeField]
    public float masterValue = 10f;

    [SerializeField]
    public float musicValue = 10f;

    [SerializeField]
    public float soundValue = 10f;

    [SerializeField]
    public float rightStickValue = 10f;

    [SerializeField]
    public float mouseValue = 10f;

    /// <summary>
    /// Reads from the static instance, which must be assigned before this is called.
    /// </summary>
    public static int GetDifficulty()
    {
        return instance.difficulty;
    }

    public void ChangeSquatC()
    {
        // Acts only on settings with no version number but with saved axes. Each LeftBumperButton
        // axis still bound to LeftControl is moved to C, and the axes are saved again.
        if (string.IsNullOrEmpty(versionNumber) && !string.IsNullOrEmpty(AxesDicStr))
        {
            foreach (EIU.EIU_AxisBase axis in EIU.EasyInputUtility.instance.Axes)
            {
                if (axis.axisName == "LeftBumperButton" && axis.positiveKey == KeyCode.LeftControl)
                {
                    axis.positiveKey = KeyCode.C;
                    SaveEasyInputUtility.instance.SaveAxes();
                }
            }
        }
    }
}
