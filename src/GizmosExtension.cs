/*
 * Draws the twelve edges of an axis-aligned box as gizmo lines, from either the min and max
 * corners or a Bounds. The lines use the current Gizmos color and matrix, and Gizmos calls only
 * draw inside Unity's gizmo callbacks such as OnDrawGizmos.
 */
using UnityEngine;

public static class GizmosExtension
{
	public static void DrawBounds(Vector3 min, Vector3 max)
	{
		// Each edge is drawn exactly once: four along x, four along y and four along z.
		Gizmos.DrawLine(new Vector3(min.x, min.y, min.z), new Vector3(max.x, min.y, min.z));
		Gizmos.DrawLine(new Vector3(min.x, min.y, max.z), new Vector3(max.x, min.y, max.z));
		Gizmos.DrawLine(new Vector3(min.x, min.y, min.z), new Vector3(min.x, min.y, max.z));
		Gizmos.DrawLine(new Vector3(max.x, min.y, min.z), new Vector3(max.x, max.y, min.z));

		Gizmos.DrawLine(new Vector3(max.x, min.y, max.z), new Vector3(max.x, max.y, max.z));
		Gizmos.DrawLine(new Vector3(max.x, min.y, min.z), new Vector3(max.x, min.y, max.z));
		Gizmos.DrawLine(new Vector3(max.x, max.y, min.z), new Vector3(min.x, max.y, min.z));

		Gizmos.DrawLine(new Vector3(max.x, max.y, max.z), new Vector3(min.x, max.y, max.z));
		Gizmos.DrawLine(new Vector3(max.x, max.y, min.z), new Vector3(max.x, max.y, max.z));
		Gizmos.DrawLine(new Vector3(min.x, max.y, min.z), new Vector3(min.x, min.y, min.z));

		Gizmos.DrawLine(new Vector3(min.x, max.y, max.z), new Vector3(min.x, min.y, max.z));
		Gizmos.DrawLine(new Vector3(min.x, max.y, min.z), new Vector3(min.x, max.y, max.z));
	}

	public static void DrawBounds(Bounds bound)
	{
		DrawBounds(bound.min, bound.max);
	}
}
