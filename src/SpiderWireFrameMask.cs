/*
 * Every frame, switches the materials on each listed part to the sphere dynamic mask and writes
 * this object's position, up vector and radius, plus the wire colour and size, into their shader
 * properties; the gizmo draws the same sphere.
 */
using UnityEngine;
using VacuumShaders.TheAmazingWireframeShader;

public class SpiderWireFrameMask : MonoBehaviour {

    [Range(0, 20)]
    public float radius;
    public GameObject[] spiderParts;
    [ColorUsageAttribute(true, true, 0.0f, 8.0f, 0.125f, 3.0f)]
    public Color wireColor = Color.white;
    public float wireSize = 1;

    void Update()
    {
        for(int i = 0; i < spiderParts.Length; i++)
        {
            if (spiderParts[i] == null) continue;

            // Renderer.materials gives this renderer its own material instances, so the settings
            // affect only that part; null entries are skipped, but each other part needs a
            // Renderer.
            Material[] materials = spiderParts[i].GetComponent<Renderer>().materials;
            for (int j = 0; j < materials.Length; j++)
            {
                // Only the sphere keyword stays on, leaving one of the three mask modes active.
                materials[j].DisableKeyword("V_WIRE_DYNAMIC_MASK_OFF");
                materials[j].DisableKeyword("V_WIRE_DYNAMIC_MASK_PLANE");
                materials[j].EnableKeyword("V_WIRE_DYNAMIC_MASK_SPHERE");

                materials[j].SetColor("_V_WIRE_Color", wireColor);
                // Negative sizes are clamped to 0.
                materials[j].SetFloat("_V_WIRE_Size", wireSize >= 0 ? wireSize : 0);
                materials[j].SetVector("_V_WIRE_DynamicMaskWorldPos", this.transform.position);
                materials[j].SetVector("_V_WIRE_DynamicMaskWorldNormal", this.transform.up);
                materials[j].SetFloat("_V_WIRE_DynamicMaskRadius", radius);
            }
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, radius);
    }
}
