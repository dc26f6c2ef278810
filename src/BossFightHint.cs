/*
 * Holds four scene object references behind a static instance; the first component to wake
 * registers itself, and only that one clears the slot when destroyed.
 */
using UnityEngine;

public class BossFightHint : MonoBehaviour
{
	public GameObject button;

	public GameObject text;

	public GameObject buttonAnchor;

	public GameObject textAnchor;

	public static BossFightHint instance;

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	private void Start()
	{
	}

	private void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}
}
