/*
 * Holds machine-local settings that HandleData writes to local.cfg through JsonUtility; each
 * public field goes into the file. resolution defaults to the screen's current resolution when the
 * object is created.
 */
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using XInputDotNetPure;


public class LocalConfigData
{
    public static LocalConfigData instance;
    
    
    [SerializeField]
    public string versionNumber;
    [SerializeField]
    public int toggleAntiAlias = 0;
    [SerializeField]
    public bool XReversion;
    [SerializeField]
    public bool YReversion;
    [SerializeField]
    public int toggleFullscreen = 1;
    [SerializeField]
    public Vector2 resolution = new Vector2(Screen.currentResolution.width, Screen.currentResolution.height);
    [SerializeField]
    public int toggleVsync = 1;
    [SerializeField]
    public int toggleTextureQuality = 5;
    [SerializeField]
    public int toggleShadows = 1;
    [SerializeField]
    public bool HandleVibration = true;
}
