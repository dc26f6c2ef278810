/*
 * Returns the world positions of the path points, built on the first call and cached, so later
 * moves of those transforms are not reflected and every caller shares the same array.
 */
using UnityEngine;

public class SpiderPath : MonoBehaviour
{
	public Transform[] positions;

	private Vector3[] allPositions;

	public Vector3[] GetPositions()
	{
		if (allPositions == null)
		{
			allPositions = new Vector3[positions.Length];
			int i = 0;
			int num = positions.Length;
			for (; i < num; i++)
			{
				allPositions[i] = positions[i].position;
			}
		}
		return allPositions;
	}
}
