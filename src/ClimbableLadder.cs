/*
 * Models a ladder as numbered levels counted upward from climbUpTrans, each step being
 * ladderNodeHeight plus ladderBorderLength high. Start caches the box collider's world center and
 * scaled size, builds the climb-up and climb-down area checkers, and fixes the top usable level
 * three below the total. The climb checks, the level stepping methods and getCatchPoint all share
 * mCurLevel, so recordLevel, which checkCanJumpToLadder and getCatchPoint also run, changes what
 * later calls return. getCatchClimbObject picks where a jump lands from the left, right or back
 * chains.
 */
using UnityEngine;
using DG.Tweening;

public class ClimbableLadder : ClimbableObject {
    public bool CanBeOnTop;
    public Transform climbUpTrans;
    public Transform climbDownTrans;

    [Space(15)]
    public PhysicsCheckerData climbUpArea; // check player climb up area
    public PhysicsCheckerData climbDownArea; // check player climb down area

    [Space(15)]
    public ClimbableObject[] leftChain;  // 左边的梯子链
    public ClimbableObject[] rightChain; // 右边的梯子链
    public ClimbableObject[] backChain;  // 后边的梯子链

    int mCurLevel;
    const int mBeginLevel = 0;
    int mEndLevel;

    PhysicsChecker mClimbUpBoxChecker;
    PhysicsChecker mClimbDownBoxChecker;

    int mTotalOfLevel;

	public  float ladderNodeWidth = 0.7f, ladderNodeHeight = 0.365f,ladderBorderLength = 0.035f;
    float width, heigth;
    Vector3 mCenter;
    BoxCollider mCollider;

    public Vector3 UpPoint {
        get {
            // Half the scaled collider height along transform.up from the cached center; the
            // center is taken once in Start, so moving the ladder afterwards is not reflected.
            return mCenter + (heigth / 2f) * UpDirection;
        }
    }

    public Vector3 DownPoint {
        get {
            return mCenter - (heigth / 2f) * UpDirection;
        }
    }

    float mStepHeight {
        // 0.365 + 0.035 = 0.4 with the defaults.
        get { return ladderNodeHeight + ladderBorderLength; }
    }

    void Start() {
        mCollider = GetComponent<BoxCollider>();

        mCenter = transform.TransformPoint(mCollider.center);
        width = mCollider.size.x * transform.lossyScale.x;
        heigth = mCollider.size.y * transform.lossyScale.y;

        mClimbUpBoxChecker = PhysicsCheckerFactory.Create(climbUpArea);
        mClimbDownBoxChecker = PhysicsCheckerFactory.Create(climbDownArea);

        calculateTotalLevel();
        // -3 counts back from the total: 8 levels give a top usable level of 5.
        setEndLevel(-3);
    }


// FOR State- ClimbUpInit & ClimbDownInit
    public bool checkIfCanClimbUp(Transform player) {
        float dirAngle = Vector3.Angle(transform.forward, player.forward);
        // The player must be inside the climb-up area and face within 60 degrees of the ladder's
        // forward; climbing down needs the opposite facing.
        if (mClimbUpBoxChecker.Contains(player.position) && dirAngle <= 60) {
            return true;
        }
        return false;
    }

    public bool checkIfCanClimbDown(Transform player) {
        float dirAngle = Vector3.Angle(-transform.forward, player.forward);
        if (mClimbDownBoxChecker.Contains(player.position) && dirAngle <= 60) {
            return true;
        }
        return false;
    }

    public bool checkCanJumpToLadder(Transform player) {
        // Overwrites mCurLevel from the player height even when the result is false.
        recordLevel(player.position);
        float dirAngle = Vector3.Angle(transform.forward, player.forward);
        // Needs level 2 or higher.
        if (dirAngle <= 60 && mCurLevel > 1)
            return true;
        return false;
    }


// some common function
    public Vector3 climbUpPos {
        get { return climbUpTrans.position; }
    }

    public Vector3 climbDownPos {
        get { return climbDownTrans.position; }
    }

    public override ClimbableObject getCatchClimbObject(JumpToDirection toDirection, Vector3 position) {
        switch (toDirection) {
            case JumpToDirection.Left:
                return GetNearbyLastClimbObject(JumpToDirection.Left, leftChain, position);
            case JumpToDirection.Right:
                return GetNearbyLastClimbObject(JumpToDirection.Right, rightChain, position);
            case JumpToDirection.Backward:
                return GetNearbyLastClimbObject(JumpToDirection.Backward, backChain, position);
            default:
                return null;
        }
    }

    public override Vector3 getCatchPoint(JumpFromDirection fromDirection, Vector3 position) {
        switch (fromDirection) {
            case JumpFromDirection.Left:
            case JumpFromDirection.Right:
            case JumpFromDirection.Forward:
                // Snaps the catch to the level at or just above the given height.
                recordLevel(position);
                return getCurLevelPosition();
            default:
                // Backward and any other origin give Vector3.zero.
                return new Vector3();
        }
    }

    /// <summary>
    /// A chain is treated as one kind by its first entry: a ladder or vine wins outright at index
    /// 0, otherwise the entry with the closest catch point wins. The
    /// JumpType animator value (1 ladder, 2 edge, 3 vine) is set as a side effect.
    /// </summary>
    ClimbableObject GetNearbyLastClimbObject(JumpToDirection fromDiretion, ClimbableObject[] chains, Vector3 playerPos) {
        int chainLength = chains.Length;
        float shortestDiatance = 1000.0f;
        ClimbableObject climbObj = null;

        if (chains.Length == 0) {
            return null;
        } else if ((chains[0] as ClimbableLadder) != null) {
            climbObj = chains[0];
			Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat ("JumpType", 1.0f);
        } else if ((chains[0] as ClimbableCirrus) != null) {
			climbObj = chains[0];
			Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat ("JumpType", 3.0f);
		} else {

			for (int i=0; i<chainLength; i++) {
				float curDistance = 1000.0f;
				// Each entry is asked for its catch point from the opposite side: a left jump asks
				// with Right, while right and backward jumps both ask with Left.
				curDistance = Vector3.Distance (chains [i].getCatchPoint (fromDiretion == JumpToDirection.Left ? JumpFromDirection.Right : JumpFromDirection.Left, playerPos), playerPos);
				if (curDistance < shortestDiatance) {
					shortestDiatance = curDistance;
					climbObj = chains [i];
					Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat ("JumpType", 2.0f);
				}
			}
		}
			return climbObj;
    }

    public override bool checkCanCatchMeWithJumping(JumpFromDirection fromDirection, Vector3 playerPos) {
        throw new System.NotSupportedException();
    }

    public override ClimbableObjectType getType() {
        return ClimbableObjectType.Ladder;
    }

    void setEndLevel(int endLevel) {
        // FOR  反着数数   && 设置最高高度
        if (endLevel < 0) {
            // Negative values count back from mTotalOfLevel and are not clamped; other values are
            // clamped to 0..total.
            mEndLevel = mTotalOfLevel + endLevel;
        } else {
            mEndLevel = Mathf.Clamp(endLevel, 0, mTotalOfLevel);
        }
    }

    public void resetCurLevelAtTop() {
        mCurLevel = mEndLevel;
    }

    public void recordLevel(Vector3 position) {  // 总体偏移点，而不是每格的
        // With the defaults, a point 1.0 above climbUpTrans gives (1.0 - 0.035) / 0.4 = 2.41,
        // rounded up to 3, then clamped to 0..mEndLevel.
        mCurLevel = Mathf.CeilToInt((position.y - climbUpTrans.position.y - ladderBorderLength) / mStepHeight);
        mCurLevel = Mathf.Clamp(mCurLevel, 0, mEndLevel);
    }

    public Vector3 getCurLevelPosition() {
        return getLevelPosition(mCurLevel);
    }

	public float getCurLevelHeight() {
		// Level 3 with the defaults sits 3 * 0.4 + 0.035 = 1.235 above climbUpTrans.
		float temp = climbUpTrans.position.y + mCurLevel * mStepHeight + ladderBorderLength;
		return temp;
	}

    Vector3 getLevelPosition(int level) {
        float height;
        height = climbUpTrans.position.y + mCurLevel * mStepHeight + ladderBorderLength;
        // 总体偏移点
        return new Vector3(climbUpTrans.position.x, height, climbUpTrans.position.z);
    }

    public void resetCurLevelAtBottom() {
        mCurLevel = 0;
    }

    public bool canLevelUp(int levelCount) {
        // Blocks any move that would reach mEndLevel: with an end level of 5, level 3 may go up
        // one and level 4 may not.
        if (mCurLevel + levelCount >= mEndLevel) {
            return false;
        }
        return true;
    }

    public int levelUp() {
        // No range check here; canLevelUp tests the bound.
        mCurLevel++;
        Debug.Log("Current Level : " + mCurLevel);
        return mCurLevel;
    }

    public bool canLevelDown() {
        // Level 1 or lower reports false, so a levelDown guarded by this never goes below 1.
        if (mCurLevel - 1 <= 0) {
            return false;
        }
        return true;
    }

    public int levelDown() {
        mCurLevel--;
        Debug.Log("Current Level : " + mCurLevel);
        return mCurLevel;
    }

    // FOR Motion- ClimbUp && ClimbDown
    public bool isOnEndLevel() {
        return mCurLevel >= mEndLevel;
    }

    public bool isOnEndLevel2() {
        // True one level earlier than isOnEndLevel.
        return mCurLevel >= mEndLevel -1;
    }

    void calculateTotalLevel() {
        float height;
        height = climbDownTrans.position.y - climbUpTrans.position.y - ladderBorderLength;
        // climbDownTrans lies above climbUpTrans here; a span of 3.235 gives (3.235 - 0.035) / 0.4
        // = 8 levels.
        mTotalOfLevel = Mathf.RoundToInt(height / mStepHeight);
    }
}
