/*
 * Drives a FinalIK LookAt solver on the dolphin's spine and head in two modes. Stare aims head and
 * body at a Transform within stareRadius. Look aims at a point recomputed before each solve, kept
 * level and ahead of the dolphin. UpdateIK must run every frame: it eases the weights and the IK
 * position toward their goals, and Recover fades them out until the state returns to Null. After
 * each solve, a hook rolls the head back toward the body's up axis.
 */
using UnityEngine;
using RootMotion.FinalIK;

public class DolphinNeckIK {
	
	/// <summary>
	/// Sum of the distances between consecutive spine bones, measured once at construction. The
	/// stare proximity test and the Look aim distance both scale from it.
	/// </summary>
	private float bonesLength;
	
	/// <summary>
	/// Starts as Null. Stare and Look only take over from Null or from themselves, so switching
	/// between them needs a Recover to finish first.
	/// </summary>
	private Action curAction;
	
	private IKSolverLookAt lookAtIK;
	
	private Transform targetPointForStaring;
	private Transform targetPointForLooking;
	private Vector3 trueTargetPositionForLooking;
	private Vector3 targetPositionForLooking;
	
	private IKSolverLookAt.LookAtBone headBone;
	private IKSolverLookAt.LookAtBone spineRootBone;
	private IKSolverLookAt.LookAtBone spineEndBone;
	private Transform rootPoint;
	private Transform dolphin;
	
	private float stareRadius;
	
	//IK平滑参数
	private float positionMoveSmooth=1f;
	private float headWeightSmooth=1f;
	private float bodyWeightSmooth=1f;
	private float ikWeightSmooth=1f;
	
	private Quaternion prevRotationAdjust = Quaternion.identity;
	
	
	public DolphinNeckIK (Transform dolphin,float stareRadius)
	{
		this.dolphin = dolphin;
		this.stareRadius = stareRadius;
		
		lookAtIK = dolphin.GetComponent<LookAtIK> ().GetIKSolver () as IKSolverLookAt;
		lookAtIK.IKPositionWeight = 0;
		lookAtIK.bodyWeight = 0;
		lookAtIK.headWeight = 0;
		
		//记录脊椎骨节的总长度
		int spinePointsCount = lookAtIK.spine.Length;
		for (int i = 0; i < spinePointsCount-1; i++) {
			bonesLength += Vector3.Distance (lookAtIK.spine [i].transform.position, lookAtIK.spine [i + 1].transform.position);
		}
		headBone = lookAtIK.head;
		spineRootBone = lookAtIK.spine [0];
		spineEndBone = lookAtIK.spine [spinePointsCount - 1];
		
		rootPoint = lookAtIK.GetRoot ();
		
		// These hooks run inside the solver's update, so Look's aim point is refreshed just before
		// each solve and the head roll is applied just after it.
		lookAtIK.OnPostUpdate += DoOnIKPostUpdate;
		lookAtIK.OnPreUpdate += DoOnIKPreUpdate;
		
		Debug.Log (bonesLength);
	}
	
	public void SetSmooth (float positionMoveSmooth, float headWeightSmooth, float bodyWeightSmooth, float ikWeightSmooth)
	{
		this.positionMoveSmooth = positionMoveSmooth;
		this.headWeightSmooth = headWeightSmooth;
		this.bodyWeightSmooth = bodyWeightSmooth;
		this.ikWeightSmooth = ikWeightSmooth;
	}
	
	public void UpdateIK ()
	{
		switch (curAction) {
			case Action.Null:
				{
					//什么处理都没有
					break;
				}
			
			case Action.Recover:
				{
					// A lerp toward zero never reaches it, so below 0.01 the weights snap to zero
					// and the IK position is parked on the head before going idle.
					if(lookAtIK.IKPositionWeight<=0.01f)
					{
						lookAtIK.IKPositionWeight=0;
						lookAtIK.bodyWeight = 0;
						lookAtIK.headWeight = 0;
						
						lookAtIK.IKPosition = headBone.transform.position;
						
						curAction = Action.Null;
					}
					else
					{
						// Using rate times deltaTime as the lerp factor gives a roughly
						// frame-rate-independent ease; for example, a smooth value of 1 at 60 fps
						// closes about 1.7% of the gap each frame.
						lookAtIK.IKPositionWeight = Mathf.Lerp (lookAtIK.IKPositionWeight, 0, ikWeightSmooth*Time.deltaTime);	
					}
				}
				break;
				
			case Action.Stare:
				{
					lookAtIK.IKPositionWeight =  Mathf.Lerp (lookAtIK.IKPositionWeight, 1, ikWeightSmooth*Time.deltaTime);
			
					doStare ();
				}
				break;
				
			case Action.Look:
				{
					lookAtIK.IKPositionWeight =  Mathf.Lerp (lookAtIK.IKPositionWeight, 1, ikWeightSmooth*Time.deltaTime);
			
					doLook ();
				}
				break;
		}
	}

	private void doLook()
	{
		//进行插值
		lookAtIK.IKPosition = Vector3.Lerp (lookAtIK.IKPosition, trueTargetPositionForLooking, positionMoveSmooth * Time.deltaTime);
		
		//身体指向频繁，高频率
		lookAtIK.bodyWeight = Mathf.Lerp (lookAtIK.bodyWeight, 1, bodyWeightSmooth * Time.deltaTime);
		//头部转动低频
		lookAtIK.headWeight = Mathf.Lerp (lookAtIK.headWeight, 0, headWeightSmooth * Time.deltaTime);
	}

	private void doStare()
	{
		//进行插值
		lookAtIK.IKPosition = Vector3.Lerp (lookAtIK.IKPosition, targetPointForStaring.position, positionMoveSmooth * Time.deltaTime);
	
		//身体指向频繁，高频率
		Vector3 toTarget = targetPointForStaring.position - spineRootBone.transform.position;
		float forwardDot = Vector3.Dot (toTarget, dolphin.forward);
		float upDot = Vector3.Dot (toTarget, dolphin.up);
		float allWeight = 1;
		// Body weight falls to 0 when the target is behind or below the spine root, or closer than
		// the spine length; for example, bonesLength 3 with the target 2 away gives 0.
		if (forwardDot <= 0 || upDot <= 0) {
			allWeight = 0;
		} else {
			if (toTarget.magnitude < bonesLength) {//目标点太近
				allWeight=0;
			}
		}
		lookAtIK.bodyWeight = Mathf.Lerp (lookAtIK.bodyWeight, allWeight, bodyWeightSmooth * Time.deltaTime);
		
		//头部转动低频
		float headWeight = 1;
		// The head still tracks targets below the dolphin but stops for targets behind it.
		if (forwardDot < 0) {
			headWeight = 0;
		}
		lookAtIK.headWeight = Mathf.Lerp (lookAtIK.headWeight, headWeight, headWeightSmooth * Time.deltaTime);
	}
	
	private void DoOnIKPreUpdate ()
	{
		if (curAction!=Action.Look) {
			return;
		}
		
		if (targetPointForLooking != null) {
			targetPositionForLooking = targetPointForLooking.position;
		}

		// Only the sideways offset of the target survives: its distance along forward and its
		// world height are dropped. The point is then pushed 3×ceil(bonesLength) ahead and 2 up;
		// for example, a length of 2.4 puts it 9 units ahead.
		Vector3 toTarget = targetPositionForLooking - dolphin.transform.position;
		
		//拿到投影向量
		Vector3 projection = Vector3.ProjectOnPlane (toTarget, dolphin.transform.forward);
		
		//压缩y分向量
		projection = new Vector3 (projection.x, 0, projection.z);
		
		//这里变成指向地面以上的位置
		trueTargetPositionForLooking = dolphin.transform.position + projection;
		trueTargetPositionForLooking += dolphin.transform.forward * Mathf.Ceil (bonesLength) * 3 + 2 * dolphin.transform.up;
	}
	
	/// <summary>
	/// 进行头部转动以保持水平的工作
	/// </summary>
	private void DoOnIKPostUpdate ()
	{
		//头部转动实际上是对几个骨骼进行转动,比较繁琐
		Quaternion rotationAdjust = new Quaternion ();
		// When the head's forward points nearly opposite the body's up, the roll target is
		// ill-defined, so the previous correction just decays toward identity.
		if (Vector3.Dot (dolphin.transform.up, headBone.transform.forward) < -0.9f) {
			rotationAdjust = Quaternion.Lerp (prevRotationAdjust, Quaternion.identity, 4.5f*Time.deltaTime);
		} else {
			//拿到快速转动的四元数向量
			Vector3 targetUp = Vector3.ProjectOnPlane (dolphin.transform.up, headBone.transform.forward).normalized;
			float angle = Vector3.Angle (headBone.transform.up, targetUp);
			Vector3 cross = Vector3.Cross (headBone.transform.up, targetUp);
			
			float sign = Mathf.Sign (Vector3.Dot (cross, headBone.transform.forward));
			Quaternion tmpRotationAdjust = Quaternion.AngleAxis (sign * angle, headBone.transform.forward);//会引起+-180的问题
			//进行平滑的插值
			rotationAdjust = Quaternion.Lerp (prevRotationAdjust, tmpRotationAdjust, 4.5f*Time.deltaTime);
		}
		
		// Applied after the solver, so it rolls the solved pose. The correction is stored to
		// smooth the next frame.
		headBone.transform.rotation = rotationAdjust * headBone.transform.rotation;
		
		prevRotationAdjust = rotationAdjust;
	}
	
	
	/// <summary>
	/// Leaving stareRadius sends the IK into Recover, which blocks new stares until the fade
	/// finishes.
	/// </summary>
	public void StareWithChecking (Transform target)
	{
		if (CanStareAt (target)) {
			//盯着
			StareAt (target);
		} else {
			StareAtNothing ();
		}
	}
	
	public bool CanStareAt (Transform target)
	{
		float distance = Vector3.Distance (target.transform.position, dolphin.position);
		return distance < stareRadius;
	}
	
	public void StareAt (Transform target)
	{
		if (curAction != Action.Null && curAction != Action.Stare) {//如果正在执行查看，就无视
			return;
		}
		
		curAction = Action.Stare;
		targetPointForStaring = target;	
	}
	
	/// <summary>
	/// Switches to Recover from any state, including Null; in that case the next UpdateIK snaps
	/// straight back to Null.
	/// </summary>
	public void StareAtNothing ()
	{
		targetPointForStaring = null;
		curAction = Action.Recover;
	}
	
	public void LookAt (Transform target)
	{
		if (curAction != Action.Null && curAction != Action.Look) {//如果正在执行查看，就无视
			return;
		}

		curAction = Action.Look;
		targetPointForLooking = target;	
	}
	
	public void LookAtNothing ()
	{
		targetPointForLooking = null;
		curAction = Action.Recover;
	}
	
	public void LookAt (Vector3 targetPosition)
	{
		if (curAction != Action.Null && curAction != Action.Look) {//如果正在执行查看，就无视
			return;
		}

		curAction = Action.Look;
		targetPositionForLooking = targetPosition;	
	}
	
	/// <summary>
	/// A null position is ignored rather than clearing the look, so the current mode keeps running.
	/// </summary>
	public void LookAt (Vector3? targetPosition)
	{
		if(targetPosition.HasValue)
		{
			LookAt (targetPosition.Value);
		}
	}

	private enum Action {
		Null,
		Recover,
		Stare,
		Look,
	}
	
	public void drawGizmos()
	{
		if(lookAtIK.target==null)
		{
			return;
		}
		
		Vector3 dir = lookAtIK.target.position - lookAtIK.spine[0].transform.position;
		Gizmos.color = Color.red;
		Gizmos.DrawRay (lookAtIK.spine[0].transform.position,dir.normalized*bonesLength);
	}
}
