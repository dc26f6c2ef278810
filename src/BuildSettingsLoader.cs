/*
 * Scene component that copies its BuildSettings asset and version text into static fields for
 * global access, logs the version and adds the Steam components when steamAPI is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BuildSettingsLoader : MonoBehaviour
{

    public static BuildSettings LoadedSettings;
    public static string Version;

    public BuildSettings buildSettings;
    public TextAsset versionAsset;

    private void Awake()
    {
        // ExecuteInEditMode makes Awake run in the editor too, and this check limits the static
        // assignments and the Steam setup to play mode.
        if (Application.isPlaying)
        {
            LoadedSettings = buildSettings;
            Version = versionAsset.text;
            Debug.Log("Version " + Version);
            if (buildSettings.steamAPI)
            {
                SteamScript.DeleteSteamAppID();
                gameObject.AddComponent<SteamManager>();
                gameObject.AddComponent<SteamScript>();
            }
        }
    }


    public void process()
    {
    }


    void OnDestroy()
    {
    }
}
