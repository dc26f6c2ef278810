/*
 * Keeps one limb bone on nearby surfaces by driving a FinalIK effector toward an anchor point.
 * Each process call runs check, which tries three raycast tests in order: from the root's side
 * axis to the bone, a corner test at the bone's tip, and a cast from the tip toward the last
 * anchored tip. The first test that succeeds supplies the surface hit. The first hit after a miss
 * latches the anchor, and later hits only slide it along root.up. check reads the previous bone
 * pose and the anchor before process overwrites them at its end, so each sweep cast spans the
 * movement between two consecutive calls.
 */
using UnityEngine;
using UnityEngine.Events;
using RootMotion.FinalIK;

/* 爬虫腿 */
public class PipeLimb
{
    /// <summary>
    /// True when the previous process call found a surface; a change from false to true is what
    /// latches a new anchor.
    /// </summary>
    private    bool                    mIsHit;
    /// <summary>
    /// Bone position at the end of the previous process call, used by check as the start of its
    /// sweep casts.
    /// </summary>
    private    Vector3                 mLastBonePosition;
    /// <summary>
    /// World tip direction at the end of the previous process call, used by check to rebuild the
    /// previous tip.
    /// </summary>
    private    Vector3                 mLastBoneDir;
    /// <summary>
    /// Anchor the bone is pulled to while on a surface; while no surface is found it tracks the
    /// bone itself.
    /// </summary>
    private    Vector3                 mAppropriatePosition;
    /// <summary>
    /// While anchored, the bone's toBodyDir is rotated onto this world direction; it is set to the
    /// negated hit normal when an anchor is latched.
    /// </summary>
    private    Vector3                 mAppropriateToBodyDir;
    /// <summary>
    /// Tip direction captured together with the anchor; check's third test rebuilds the anchored
    /// tip from it.
    /// </summary>
    private    Vector3                 mAppropriateToEndDir;
    private    PipeLimbInfo            mLimbInfo;
    private    Quaternion              mSavedQuaternion;
    private    Quaternion              mAppropiateQuaternion;
    
    /// <summary>
    /// The bone is taken from the effector, so the effector must already be bound to a bone. The
    /// last-pose and anchor state start at the bone's current pose, so the first sweep casts cover
    /// no movement.
    /// </summary>
    public PipeLimb(Transform root, IKEffector effector, PipeLimbInfo pipeLimbInfo)
    {
        this.root = root;
        this.effector = effector;
        this.bone = this.effector.bone;
        mLimbInfo = pipeLimbInfo;
        this.boneLength = mLimbInfo.boneLength;

        mLastBonePosition = bone.position;
        mLastBoneDir = toEndDir;

        mAppropriatePosition = bone.position;
        mAppropriateToBodyDir = toBodyDir;
    }

    public Transform root { get; private set; }
    public Transform bone { get; private set; }
    public IKEffector effector { get; private set; }
    public float boneLength { get; private set; }

    /// <summary>
    /// Turns the limb data's local direction into world space through the bone's rotation;
    /// TransformDirection ignores scale, so the length stays that of toEndDirLocal.
    /// </summary>
    private Vector3 toEndDir
    {
        get
        {
            return bone.TransformDirection(mLimbInfo.toEndDirLocal);
        }
    }

    private Vector3 toBodyDir
    {
        get
        {
            return bone.TransformDirection(mLimbInfo.toBodyDirLocal);
        }
    }

    /// <summary>
    /// Runs check, then either pins the bone to the anchor or lets the anchor follow the bone. It
    /// records the bone pose last because check has to read the previous values.
    /// </summary>
    public void process(LayerMask layerMask)
    {
        // video
        mDebugAnimPosition = bone.position;

        if (check(out RaycastHit hit, layerMask))
        {
            // Only the first hitting call after a miss latches the anchor, the body direction and
            // the tip direction.
            if (mIsHit == false)
            {
                mAppropriatePosition = hit.point;
                mAppropriateToBodyDir = -hit.normal;
                mAppropriateToEndDir = toEndDir;
            }
            // Example: root.up is (0,1,0) and the bone moved from (0,0.5,0.2) to (0.1,0.6,0.2).
            // The projection is (0,0.1,0), so an anchor at (0,0,0) moves to (0,0.1,0) and the
            // sideways 0.1 is dropped.
            Vector3 posOffset = Vector3.Project(bone.position - mLastBonePosition, root.up);
            mAppropriatePosition += posOffset;
            // The offset is the gap from the animated bone to the anchor; with the numbers above
            // it is (-0.1,-0.5,-0.2).
            effector.positionOffset = mAppropriatePosition - bone.position;
            // Pre-multiplying the world rotation turns the bone by the shortest rotation that
            // takes its current body direction onto the stored one.
            effector.bone.rotation = Quaternion.FromToRotation(toBodyDir, mAppropriateToBodyDir) * effector.bone.rotation;
            mIsHit = true;
        }
        else
        {
            // No surface: the anchor and both directions follow the animated bone, so the next hit
            // latches fresh values.
            mAppropriatePosition = bone.position;
            mAppropriateToBodyDir = toBodyDir;
            mAppropriateToEndDir = toEndDir;
            mIsHit = false;
        }

        // video debug ************
        mDebugLastPosition = mLastBonePosition;
        // video debug ************

        mLastBonePosition = bone.position;
        mLastBoneDir = toEndDir;
    }

    /// <summary>
    /// Returns true with hit.point set to where the bone should sit; the three tests run in order,
    /// and the first that succeeds returns.
    /// </summary>
    private bool check(out RaycastHit hit, LayerMask layerMask)
    {
        /* ================ 法线检测 ================ */
        Vector3 horizontalUp = Vector3.ProjectOnPlane(bone.position - root.position, root.right);
        // horizontalUp is the root-to-bone vector with its root.right part removed. raycastBegin
        // therefore lies on the line through the root along root.right, and the cast ends exactly
        // at the bone.
        Vector3 raycastBegin = bone.position - horizontalUp;
        if (Physics.Raycast(raycastBegin, horizontalUp.normalized, out hit, horizontalUp.magnitude, (int)layerMask))
        {
            Vector3 raycastOffset = bone.position - mLastBonePosition;
            // When this cast between last and current bone positions hits, its result replaces
            // the axis hit; otherwise the axis hit is kept.
            if (Physics.Raycast(mLastBonePosition, raycastOffset.normalized, out RaycastHit moveHit, raycastOffset.magnitude, (int)layerMask))
                hit = moveHit;
            return true;
        }

        /* ================ 墙角处理 ================ */
        Vector3 endPosition = bone.position + toEndDir * boneLength;
        // The same axis-to-point construction as the first test, applied to the bone's tip instead
        // of the bone.
        Vector3 endHorizontalUp = Vector3.ProjectOnPlane(endPosition - root.position, root.right);
        Vector3 endRaycastBegin = endPosition - endHorizontalUp;
        RaycastHit[] raycastHit = Physics.RaycastAll(endRaycastBegin, endHorizontalUp.normalized, endHorizontalUp.magnitude, (int)layerMask);
        // The same segment is cast in both directions, from the axis to the tip and from the tip
        // back to the axis.
        RaycastHit[] raycastHit2 = Physics.RaycastAll(endPosition, -endHorizontalUp.normalized, endHorizontalUp.magnitude, (int)layerMask);
        // Only exactly one hit in total counts as a corner; zero hits, or two or more, fall
        // through to the third test.
        if (raycastHit.Length + raycastHit2.Length == 1)
        {
            Vector3 endPoint = raycastHit.Length == 1 ? raycastHit[0].point : raycastHit2[0].point;
            // Tip of the previous pose. If a cast from it to the current tip hits, that hit
            // replaces the single corner hit.
            Vector3 lastEndPosition = mLastBonePosition + mLastBoneDir * boneLength;
            Vector3 lastEndRaycastOffset = endPosition - lastEndPosition;
            if (!Physics.Raycast(lastEndPosition, lastEndRaycastOffset.normalized, out hit, lastEndRaycastOffset.magnitude, (int)layerMask))
                hit = raycastHit.Length == 1 ? raycastHit[0] : raycastHit2[0];
            Debug.DrawLine(endPosition, endPoint, Color.green);
            // Moves the point back one bone length along the tip direction, so it marks the bone
            // position whose tip touches the surface.
            hit.point -= toEndDir * boneLength;
            return true;
        }

        /* ================ 连续两次检测 ================ */
        Vector3 bonesEndPosition = mAppropriatePosition + mAppropriateToEndDir * boneLength;
        // endHorizontalUp is reused for the vector from the current tip to the anchored tip, again
        // with its root.right part removed.
        endHorizontalUp = Vector3.ProjectOnPlane(bonesEndPosition - endPosition, root.right);
        if (Physics.Raycast(endPosition, endHorizontalUp.normalized, out hit, endHorizontalUp.magnitude, (int)layerMask))
        {
            // The point becomes the current anchor, so process keeps the bone where it is; the hit
            // normal still comes from this cast.
            hit.point = mAppropriatePosition;
            return true;
        }

        // On false, hit holds the last failed cast, and process does not read it.
        return false;
    }

    // video debug ************
    private Vector3 mDebugAnimPosition;
    private Vector3 mDebugLastPosition;
    /// <summary>
    /// Because the name is lowercase, Unity does not call this as a message, so the owner must call
    /// it from its own OnDrawGizmos.
    /// </summary>
    public void onDrawGizmos()
    {
        Color lastGizmosColor = Gizmos.color;

        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(bone.position, 0.01f);
        Gizmos.DrawWireSphere(bone.position + toEndDir * boneLength, 0.01f);
        Gizmos.DrawLine(bone.position, bone.position + toEndDir * boneLength);

        Gizmos.color = Color.blue;
        // Blue marks the bone position read at the start of the last process call, red the current
        // pose, yellow the anchor and gray the previous position. The tips of all of them use the
        // current direction.
        Gizmos.DrawWireSphere(mDebugAnimPosition, 0.01f);
        Gizmos.DrawWireSphere(mDebugAnimPosition + toEndDir * boneLength, 0.01f);
        Gizmos.DrawLine(mDebugAnimPosition, mDebugAnimPosition + toEndDir * boneLength);

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(mAppropriatePosition, 0.01f);

        Gizmos.color = Color.gray;
        Gizmos.DrawWireSphere(mDebugLastPosition, 0.01f);
        Gizmos.DrawWireSphere(mDebugLastPosition + toEndDir * boneLength, 0.01f);

        Gizmos.color = lastGizmosColor;
    }
    // video debug ************
}
