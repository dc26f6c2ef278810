using UnityEngine;

[System.Serializable]
public class DetectorGroup
{
    public string name;
    /// <summary>
    /// Detectors refer to groups by this id, not by name.
    /// </summary>
    public string guid = System.Guid.NewGuid().ToString();
    public Color normalColor = Color.green;
    public Color hitColor = Color.red;
    public bool visible = true;
}
