/*
 * Drives a Final IK LookAtIK so the spider's head turns toward LookatTarget, and answers sight
 * questions through methods marked ForPlayMakerCallMethodAttribute. Awake creates a hidden child
 * transform as the solver's target. Update moves it smoothly toward the target and eases the
 * solver weight up while IsEnabled, or down when disabled or without a target. Start records the
 * head offset in the spider's local space, and the sight tests use it to place the head at the
 * spider's current or predicted pose before comparing the horizontal angle with maxWatchAngle.
 */
using RootMotion.FinalIK;
using System;
using UnityEngine;

public class SpiderNeckIK : MonoBehaviour
{
    #region  [Serialize Object]
    [SerializeField]
    GameObject spider;
    /// <summary>
    /// Read through the solver, so valid only after Awake.
    /// </summary>
    public Transform Head { get { return lookAtIKSolver.head.transform; } }
    public Transform SpineRoot { get { return lookAtIKSolver.spine[0].transform; } }
    public GameObject LookatTarget { get; set; }

    [SerializeField]
    LookAtIK lookAtIK;
    IKSolverLookAt lookAtIKSolver;
    #endregion


    #region Private
    /// <summary>
    /// Stored in spider-local space at Start so SpiderToHead follows the spider's current rotation
    /// and scale.
    /// </summary>
    Vector3 localSpiderToHead;
    Vector3 SpiderToHead { get { return spider.transform.TransformVector(localSpiderToHead); } }

    Transform ikTargetTrans;
    #endregion


    #region Debug
    Quaternion debugRot;
    Vector3 debugDirection;
    Vector3 debugCenter, debugSize;
    #endregion


    [SerializeField]
    float maxWatchAngle = 30f;
    [SerializeField]
    float changeTargetSmooth = 3f;

    [SpaceAttribute(5), HeaderAttribute("[Parameters of IK]")]
    public float weightChangeSmooth = 3f;

    bool isEnable = true;
    public bool IsEnabled { get { return isEnable; } set { isEnable = value; } }
    
    public void DecreaseWeight()
    {
        // Lerp by weightChangeSmooth times deltaTime closes a fixed fraction of the gap each
        // frame: 3 at 60 fps is 5% per frame, so the weight approaches its goal without landing on
        // it exactly.
        lookAtIKSolver.IKPositionWeight = Mathf.Lerp(lookAtIKSolver.IKPositionWeight, 0, this.weightChangeSmooth * Time.deltaTime);
    }
    public void IncreaseWeight()
    {
        lookAtIKSolver.IKPositionWeight = Mathf.Lerp(lookAtIKSolver.IKPositionWeight, 1, this.weightChangeSmooth * Time.deltaTime);
    }
    public void SetWeight(float weight)
    {
        lookAtIKSolver.IKPositionWeight = weight;
    }

    bool IsPositionInsight(Vector3 position, Vector3 predictedPosition, Vector3 predictedForward)
    {
        // The rotation from the current to the predicted forward is applied to the head offset to
        // estimate where the head would sit at the predicted pose.
        var rot = Quaternion.FromToRotation(spider.transform.forward, predictedForward);
        var predictedSpiderToHead = rot * SpiderToHead;
        var headPosition = predictedPosition + predictedSpiderToHead;
        var toPosition = position - headPosition;
        // Projecting onto the plane of the spider's current up ignores height, so only the
        // horizontal angle is tested.
        var proj = Vector3.ProjectOnPlane(toPosition, spider.transform.up);

        // Strict less-than: with maxWatchAngle 30 a target exactly 30° off forward is out of
        // sight, and the unsigned angle makes the cone 30° to each side.
        return Vector3.Angle(proj, predictedForward) < maxWatchAngle;
    }

    [ForPlayMakerCallMethodAttribute]
    public bool IsPositionInsight(Vector3 position)
    {
        var headPosition = spider.transform.position + SpiderToHead;
        var toPosition = position - headPosition;
        var proj = Vector3.ProjectOnPlane(toPosition, spider.transform.up);
       
        return Vector3.Angle(proj, spider.transform.forward) < maxWatchAngle;
    }

    [ForPlayMakerCallMethodAttribute]
    public bool IsTargetInsight(GameObject target)
    {
        return IsPositionInsight(target.transform.position);
    }

    /// <summary>
    /// 预期蜘蛛 移动 或 此刻朝向预期位置 下，如果看向目标。
    /// </summary>
    /// <param name="predictedSpiderPosition"></param>
    /// <param name="target"></param>
    /// <returns></returns>
    [ForPlayMakerCallMethodAttribute]
    public bool IsTargetInsightIfFaced(Vector3 predictedSpiderPosition, GameObject target)
    {
        // predicted spider forward
        Vector3 fwd;
        {
            var spiderToTarget = target.transform.position - spider.transform.position;
            var targetDirection = spiderToTarget.normalized;
            var spiderMoveDirection = (predictedSpiderPosition - spider.transform.position).normalized;
            var axis = Vector3.Cross(spiderMoveDirection, targetDirection);
            // theta 为 目标 相对于 蜘蛛现位与预期位 之间朝向的夹角
            var theta = Mathf.Sign(Vector3.Dot(axis, spider.transform.up));

            // The predicted forward is perpendicular to the move, on the target's side: moving
            // along +z with the target toward +x gives theta +1 and fwd = Cross(up, +z) = +x.
            fwd = theta * Vector3.Cross(spider.transform.up, spiderMoveDirection);
        }

        return IsPositionInsight(target.transform.position, predictedSpiderPosition, fwd);
    }

    void Awake()
    {
        // Falls back to a LookAtIK in children when none is assigned.
        if (lookAtIK == null) lookAtIK = this.GetComponentInChildren<LookAtIK>();
        lookAtIKSolver = lookAtIK.GetIKSolver() as IKSolverLookAt;
        var go = new GameObject("IkTarget");
        // Hidden from hierarchy and inspector; as a child of this object it moves with it.
        go.hideFlags = HideFlags.HideInHierarchy | HideFlags.HideInInspector;
        ikTargetTrans = go.transform;
        ikTargetTrans.SetParent(this.transform);
        lookAtIKSolver.target = ikTargetTrans;
        // Starting at the head means the first lerp in Update begins where the head already is.
        ikTargetTrans.position = Head.position;
    }

    void Start()
    {
        localSpiderToHead = spider.transform.InverseTransformVector(Head.position - spider.transform.position);
        // A maxWatchAngle of 30 gives 1 - 30/360, about 0.917.
        float clampWeight = 1 - maxWatchAngle / 360;
        lookAtIKSolver.clampWeight = clampWeight;

        lookAtIKSolver.bodyWeight = 1.0f;
        lookAtIKSolver.headWeight = 1.0f;
    }

    void Update()
    {
        if (LookatTarget != null)
        {
            if (isEnable)
                IncreaseWeight();
            else DecreaseWeight();

            // With changeTargetSmooth 3 at 60 fps the IK point closes 5% of the gap each frame, so
            // a jumping target is followed smoothly.
            ikTargetTrans.position = Vector3.Lerp(ikTargetTrans.position, this.LookatTarget.transform.position, this.changeTargetSmooth * Time.deltaTime);
        }
        else
        {
            // With no target the IK point stays where it was while the weight fades out.
            DecreaseWeight();
        }
    }

    void OnDrawGizmos()
    {
        // Gizmos draw only in play mode.
        if (!Application.isPlaying)
        {
            return;
        }

        Gizmos.color = Color.blue;
        GizmosExtension.DrawBounds(this.debugCenter - this.debugSize / 2f, this.debugCenter + this.debugSize / 2f);

        Gizmos.DrawRay(this.debugCenter, this.debugDirection);
    }
}
