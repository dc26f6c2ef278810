using UnityEngine;

namespace EIU
{
    /// <summary>
    /// One rebindable action: its keys, their descriptions in the controls menu, and the smoothed
    /// value EasyInputUtility moves toward the held key.
    /// </summary>
    [System.Serializable]
    public class EIU_AxisBase
    {
        public string axisName;
        public string pKeyDescription;
        public string nKeyDescription;
        public KeyCode positiveKey;
        public KeyCode negativeKey;
        [HideInInspector]
        public bool positive;
        [HideInInspector]
        public bool negative;
        [HideInInspector]
        public float targetAxis;
        [HideInInspector]
        public float axis;
        public float sensitivity = 3;
    }
}
