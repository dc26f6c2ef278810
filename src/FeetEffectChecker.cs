/*
 * Holds foot and particle references for foot effects and draws editor gizmos at the feet.
 * FixedUpdate runs TransformCheck, which calls the water-tread and landing checks; both have empty
 * bodies, so each physics step changes no state. PlayParticle stops all four effects before
 * playing the one requested. OnDrawGizmos also creates the foot marker objects when they are
 * missing.
 */
using UnityEngine;

public class FeetEffectChecker : MonoBehaviour 
{
	public Transform player;
	public PlayerStateDetect stateDetect;

	public Transform leftFeet, rightFeet;
	public GameObject leftFeetPoint, rightFeetPoint;
	public ParticleSystem dustParticle;
	public ParticleSystem sprayParticle;
	public ParticleSystem spindriftParticle;
	public ParticleSystem dustStormParticle;

	private bool hasOverlapLeft = false, hasOverlapRight = false,hasOverlapLand = false;
	public bool showGizmos = true;
	public float radius = 0.05f;
    public LayerMask layerMask = -5;
	public Color gizmosColor = Color.green;			//颜色
	public Color overlapGizmosColor = Color.red;	//碰撞到地面颜色
	void Start () 
	{

	}

    void FixedUpdate()
    {
		TransformCheck();
	}

    private void TransformCheck()
    {
		FootTreadWater();
		FallOnWaterOrGround();
	}

	void FallOnWaterOrGround()
	{
		
	}

	void FootTreadWater()
	{
		
	}

    private void PlayParticle(ParticleSystem particle)
    {
        // Stopping the other three first leaves at most one of the four playing; passing one of
        // the four restarts it. The particle passed in must not be null.
        if (dustParticle != null && dustParticle.isPlaying) dustParticle.Stop();
        if (sprayParticle != null && sprayParticle.isPlaying) sprayParticle.Stop();
        if (spindriftParticle != null && spindriftParticle.isPlaying) spindriftParticle.Stop();
        if (dustStormParticle != null && dustStormParticle.isPlaying) dustStormParticle.Stop();
        particle.Play();
    }

    void OnDrawGizmos()
	{
		// Only the left foot is checked, but both markers are created, each offset (-0.05, 0.02,
		// 0) from its foot bone. When the left marker already exists, both fields keep their
		// assigned references.
		if (leftFeet.Find("leftFeet") == null) 
		{
			leftFeetPoint = new GameObject("leftFeet");
			leftFeetPoint.transform.parent = leftFeet;
			leftFeetPoint.transform.localRotation = Quaternion.identity;
			leftFeetPoint.transform.localPosition = new Vector3(-0.05f, 0.02f, 0);
			leftFeetPoint.transform.localScale = new Vector3(1, 1, 1);

			rightFeetPoint = new GameObject("rightFeet");
			rightFeetPoint.transform.parent = rightFeet;
			rightFeetPoint.transform.localRotation = Quaternion.identity;
			rightFeetPoint.transform.localPosition = new Vector3(-0.05f, 0.02f, 0);
			rightFeetPoint.transform.localScale = new Vector3(1, 1, 1);
		}

        if (!showGizmos) return;

        // In play mode the gizmo pass also runs the checks, and the spheres are drawn only outside
        // play mode.
        if (Application.isPlaying) TransformCheck();

		if (!Application.isPlaying) 
		{
			// The overlap colour shows when a flag is set, the normal colour when it is not; the
			// third sphere, radius 0.35, sits 0.3 above this object.
			Gizmos.color = hasOverlapLeft ? overlapGizmosColor : gizmosColor;
			Gizmos.DrawWireSphere (leftFeetPoint.transform.position, radius);

			Gizmos.color = hasOverlapRight ? overlapGizmosColor : gizmosColor;
			Gizmos.DrawWireSphere (rightFeetPoint.transform.position, radius);

	    	Gizmos.color = hasOverlapLand ? overlapGizmosColor : gizmosColor;
		    Gizmos.DrawWireSphere (transform.position + Vector3.up * 0.3f, 0.35f);
		}
	}
}
