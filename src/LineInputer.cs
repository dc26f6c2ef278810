using UnityEngine;

/// <summary>
/// 收集子物体位置到LineRenderer中
/// </summary>
public class LineInputer : MonoBehaviour {

    /// <summary>
    /// Each frame copies these transforms' world positions into the LineRenderer, in array order; a
    /// null entry throws.
    /// </summary>
    public Transform[] positions;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        LineRenderer lineRenderer = GetComponent<LineRenderer>();
        // The count is set before SetPositions so the line has exactly one point per transform.
        lineRenderer.positionCount = positions.Length;
        Vector3[] posArray = new Vector3[positions.Length];
        for (int i = 0; i < positions.Length; i++)
        {
            posArray[i] = positions[i].position;
        }
        lineRenderer.SetPositions(posArray);
    }
}
