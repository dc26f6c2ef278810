/*
 * Holds a platform's mesh data (normal, centroid, border edge indices, area, perimeter) and the
 * PlatformPath links from it. The visible and accessability setters push their values to renderers
 * and path gizmos, and destroying the platform destroys those path objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformAttrs : MonoBehaviour
{
	private bool _visible;
	private PlatformAccessibility _accessability;
	public Vector3 normal;
	public Vector3 centroid;
	/// <summary>
	/// Vertex indices in pairs, each pair one border edge of this object's mesh; PlatformPath reads
	/// them two at a time.
	/// </summary>
	public int[] borderPoints;
	public float perimeter;
	public float area;
	public float narrowLimit = 0.7f;

	public List<PlatformPath> paths = new List<PlatformPath>(24);

	public bool visible
	{
		get 
		{
			return _visible;
		}

		set
		{
			_visible = value;
			this.gameObject.GetComponent<MeshRenderer>().enabled = value;
			// Showing this platform hides its parent's renderer and the other way round; the
			// parent needs a MeshRenderer.
			this.transform.parent.GetComponent<MeshRenderer>().enabled = !value;

			for (int i=0; i < paths.Count; i++)
			{
				if (paths[i].realWorldPath != null)
					paths[i].realWorldPath.gizmoVisible = value;
			}
		}
	}

	public PlatformAccessibility accessability
	{
		get
		{
			return _accessability;
		}

		set
		{
			switch (value)
			{
				case PlatformAccessibility.Safe : 
					// Reading material gives this renderer its own material copy, so the tint
					// affects only this platform: green safe, yellow dangerous, red unreachable,
					// all half transparent.
					this.GetComponent<MeshRenderer>().material.color = new Color(0f, 1f, 0f, 0.5f);
					break;

				case PlatformAccessibility.Dangerous :
					this.GetComponent<MeshRenderer>().material.color = new Color(1f, 1f, 0f, 0.5f);
					break;

				case PlatformAccessibility.Unreachable :
					this.GetComponent<MeshRenderer>().material.color = new Color(1f, 0f, 0f, 0.5f);
					break;
			}

			_accessability = value;
		}
	}

	// Use this for initialization
	void Start ()
	{
	}

	public bool isTooNarrow()
	{
		if (perimeter == 0f)
			return true;
		
		// Equivalent to testing 4π·area/perimeter² < narrowLimit. At 0.7 the reference is about
		// 0.236: a square gives 0.25 and passes, a 2:1 rectangle gives about 0.2357 and counts as
		// too narrow.
		float reference = 1f / (2f * Mathf.Sqrt(Mathf.PI / narrowLimit));
		
		if (Mathf.Sqrt(area) / perimeter < reference)
			return true;

		return false;
	}

	public void attach(GameObject go)
	{
		go.transform.parent = this.transform;
	}

	public void detach(GameObject go)
	{
		// Only unparents objects that are direct children of this platform.
		if (go.transform.parent == this.transform)
			go.transform.parent = null;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	void OnDestroy()
	{
		for (int i = 0; i < paths.Count; i++)
		{
			if (paths[i].realWorldPath != null)
			{
				GameObject.Destroy(paths[i].realWorldPath.gameObject);
			}
		}
	}
}
