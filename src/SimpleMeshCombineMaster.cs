/*
 * Holds one inspector flag, generateLightmapUV, and has no behaviour of its own.
 */
using UnityEngine;

public class SimpleMeshCombineMaster : MonoBehaviour
{
    public bool generateLightmapUV;
}
