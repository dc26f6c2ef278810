/*
 * Sets the global shader keywords WATER_VERTEX_DISPLACEMENT_ON and WATER_VERTEX_DISPLACEMENT_OFF
 * to match whether this component is enabled. At any time exactly one of the pair is on.
 * ExecuteInEditMode makes this apply in the editor too.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityStandardAssets.Water
{
    [ExecuteInEditMode]
    [RequireComponent(typeof (WaterBase))]
    public class Displace : MonoBehaviour
    {
        public void Awake()
        {
            // Awake follows the starting enabled state, so a component that starts disabled still
            // switches the OFF keyword on.
            if (enabled)
            {
                OnEnable();
            }
            else
            {
                OnDisable();
            }
        }


        public void OnEnable()
        {
            // Shader.EnableKeyword is global, so the keyword affects every shader that uses it,
            // not only this object's material.
            Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
            Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
        }


        public void OnDisable()
        {
            Shader.EnableKeyword("WATER_VERTEX_DISPLACEMENT_OFF");
            Shader.DisableKeyword("WATER_VERTEX_DISPLACEMENT_ON");
        }
    }
}
