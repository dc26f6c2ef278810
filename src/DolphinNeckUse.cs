/*
 * Test driver for DolphinNeckIK. Start builds it with the inspector smoothing values and plays a
 * swim or idle animation. Update re-issues the chosen Look or Stare request on the target before
 * stepping the IK.
 */
using UnityEngine;

public class DolphinNeckUse : MonoBehaviour {

	[SerializeField]
	private TestType testType;

	public enum TestType{
		Stare,
		Look,
	}
	
	public Transform target;
	
	private DolphinNeckIK neckIK;
	
	/// <summary>
	/// Distance within which Stare mode keeps staring; it is also drawn as the blue gizmo sphere.
	/// </summary>
	public float neckStareRadius;
	
	public float positionMoveSmooth=1f;
	public float headMoveSmooth=1f;
	public float bodyMoveSmooth=1f;
	public float ikMoveSmooth=1f;
	
	// Use this for initialization
	void Start () {
		neckIK = new DolphinNeckIK (transform, neckStareRadius);
		neckIK.SetSmooth (positionMoveSmooth,headMoveSmooth,bodyMoveSmooth,ikMoveSmooth);
		
		switch(testType)
		{
		case TestType.Look:
			TestLooking();
			break;
		case TestType.Stare:
			TestStaring();
			break;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		switch(testType)
		{
		case TestType.Look:
			neckIK.LookAt (target);
			break;
		case TestType.Stare:
			neckIK.StareWithChecking (target);
			break;
		}
		neckIK.UpdateIK ();
	}
	
	public void TestLooking()
	{
		Animator animator = GetComponent<Animator> ();
		animator.Play ("Swim_Swim");
		animator.SetBool("isMoving",true);
	}
	
	public void TestStaring()
	{
		Animator animator = GetComponent<Animator> ();
		animator.Play ("Swim_Idle");
		animator.SetBool("isMoving",false);
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.blue;
		Gizmos.DrawWireSphere (transform.position,neckStareRadius);
	
		// The radius sphere also draws in edit mode, but neckIK exists only after Start, so the IK
		// gizmo waits for play mode.
		if(!Application.isPlaying || !enabled)
		{
			return;
		}
		neckIK.drawGizmos ();
	}
}
