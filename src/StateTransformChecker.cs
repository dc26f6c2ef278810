/*
 * Calls a check every physics step and again before drawing. In the editor outside play mode, it
 * draws two spheres of the set radius at 0.25 and 1.25 units along local up, plus one of 0.83 at
 * 0.5. They are drawn red-style in overlapGizmosColor when hasOverlap is set.
 */
using UnityEngine;

public class StateTransformChecker : MonoBehaviour
{
    public float radius;
    public bool showGizmos = true;
    /// <summary>
    /// ~(1 &lt;&lt; 2) selects every layer except layer 2.
    /// </summary>
    public LayerMask layerMask = ~(1 << 2);
    public Color gizmosColor = Color.green;
    public Color overlapGizmosColor = Color.red;
    private bool hasOverlap;

    void Start ()
    {
        
    }
	
	void FixedUpdate ()
    {
        TransformCheck();
	}

    void TransformCheck()
    {
    }

    private void OnDrawGizmos()
    {
        if (!showGizmos) return;
        TransformCheck();
        if (!Application.isPlaying)
        {
            Gizmos.color = hasOverlap ? overlapGizmosColor : gizmosColor;
            Gizmos.DrawWireSphere(transform.position + transform.up * 0.25f, radius);
            Gizmos.DrawWireSphere(transform.position + transform.up * 1.25f, radius);
            Gizmos.DrawWireSphere(transform.position + transform.up * 0.5f, 0.83f);
        }
    }
}
