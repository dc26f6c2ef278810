/*
 * Works out where a player hanging on a box-shaped climbable surface can move, jump and be caught,
 * using the object's BoxCollider and the pose offsets stored under "Cirrus". Start makes the
 * collider a trigger, caches its world-sized width, height and thickness, and builds planes
 * through its faces. Every later check relies on these values, so Start must run first. checkLimit
 * takes a player position and refreshes the canMove, moveWeight and canJump properties.
 * getCatchClimbObject picks the next object from the per-direction chain arrays and sets the
 * player animator's JumpType to match.
 */
using Quiet.Math;
using UnityEngine;

public class ClimbableCirrus : ClimbableObject
{
    public bool canBeOnTop;

    /// <summary>
    /// Each array lists the objects reachable by jumping in that direction; an empty array turns
    /// that jump off in checkJump and makes getCatchClimbObject return null for it.
    /// </summary>
    [Header("Outer Chains")]
    public ClimbableObject[] leftChains;
    public ClimbableObject[] rightChains;
    public ClimbableObject[] upChains;
    public ClimbableObject[] downChains;
    public ClimbableObject[] backwardChains;
    /// <summary>
    /// World-sized extents along the collider's local x, y and z, filled by initVariables as the
    /// collider size times lossyScale.
    /// </summary>
    float width;
    float thickness;
    float heigth;
    /// <summary>
    /// Each plane passes through one face with its normal pointing out of the box, so
    /// GetDistanceToPoint is positive outside that face and negative inside it.
    /// </summary>
    Plane mBackSurface;
    Plane mUpSurface;
    Plane mDownSurface;
    Plane mRightSurface;
    Plane mLeftSurface;

    Vector3 mCenter;

    BoxCollider mCollider;
    PlayerPoseOffsetData mCirrusPoseOffsetData;

    /// <summary>
    /// x is the slack added to the pose's toWall distance when checkCanCatch tests closeness to the
    /// back face; y is the least depth below the top face at which a catch is allowed.
    /// </summary>
    Vector2 checkCatchBoundsRange = new Vector2(0.2f, 1.6f);


    /// <summary>
    /// Written only by checkJump through checkLimit; backward jumps ignore the movement flags,
    /// while the other four also need movement in that direction to be blocked.
    /// </summary>
    public bool canJumpLeft { get; private set; }
    public bool canJumpRight { get; private set; }
    public bool canJumpUp { get; private set; }
    public bool canJumpDown { get; private set; }
    public bool canJumpBack { get; private set; }

    /// <summary>
    /// Set by checkMove: true when more than 0.05 units of room remain on that side after
    /// subtracting the pose offset for that side.
    /// </summary>
    public bool canMoveLeft { get; private set; }
    public bool canMoveRight { get; private set; }
    public bool canMoveUp { get; private set; }
    public bool canMoveDown { get; private set; }

    /// <summary>
    /// Remaining room divided by the largest step passed to checkLimit and clamped to 0..1, so 1
    /// means at least one full step is free and a negative room gives 0.
    /// </summary>
    public float moveLeftWeight { get; private set; }
    public float moveRightWeight { get; private set; }
    public float moveUpWeight { get; private set; }
    public float moveDownWeight { get; private set; }

    void Start()
    {
        mCollider = GetComponent<BoxCollider>();
        // As a trigger the box reports overlaps without physically blocking the player.
        mCollider.isTrigger = true;
        // mCenter has to be set before initVariables, which places every face plane relative to
        // it.
        mCenter = transform.TransformPoint(mCollider.center);
        initVariables(mCollider.size, transform.lossyScale);
        // These offsets (toLeft, toRight, toHands, toFeet, toWall) drive every inset, clamp and
        // stand-off distance below.
        mCirrusPoseOffsetData = PlayerPoseOffset.instance["Cirrus"];
    }

    /// <summary>
    /// Returns true only when the point lies within the collider's full width, on the inner side of
    /// the back, top and bottom planes, at least 1.6 below the top, at least 0.1 above the bottom,
    /// and no farther from the back plane than toWall plus 0.2. With toWall 0.3, a point 0.4 from
    /// the back plane passes (0.4 &lt;= 0.5) and one 0.6 away fails.
    /// </summary>
    public bool checkCanCatch(Vector3 playerPos)
    {
        if (!checkCanCatchMeWithJumping(JumpFromDirection.Down, playerPos))
        {
            return false;
        }

        float dis_back = mBackSurface.GetDistanceToPoint(playerPos);
        float dis_up = mUpSurface.GetDistanceToPoint(playerPos);
        float dis_down = mDownSurface.GetDistanceToPoint(playerPos);
        // Any positive distance puts the point outside that face, so the catch is rejected before
        // the range tests run.
        if (dis_back > 0 || dis_up > 0 || dis_down > 0)
        {
            return false;
        }

        // All three distances are zero or negative at this point, so Abs gives the depth inside
        // each face.
        bool isRestricted_v = Mathf.Abs(dis_up) >= this.checkCatchBoundsRange.y;
        bool isRestricted_up = Mathf.Abs(dis_down) >= 0.1f;
        bool isRestricted_back = Mathf.Abs(dis_back) <= mCirrusPoseOffsetData.toWall + this.checkCatchBoundsRange.x;
        if (!isRestricted_back || !isRestricted_v || !isRestricted_up)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// checkMove must run first, because checkJump reads the canMove flags it has just written.
    /// </summary>
    public void checkLimit(Vector3 playerPos, float maxMoveHDist, float maxMoveVDist)
    {
        checkMove(playerPos, maxMoveHDist, maxMoveVDist);
        checkJump(playerPos);
    }

    void checkMove(Vector3 playerPos, float maxMoveHDist, float maxMoveVDist)
    {
        // Offsets from the collider centre are measured in local space and then multiplied by
        // lossyScale, which makes them comparable with width, heigth and the pose offsets.
        Vector3 resultPos = mCollider.transform.InverseTransformPoint(playerPos);
        // With width 4, toLeft 0.5 and the player at the centre, dis_left is 2 + 0 - 0.5 = 1.5; a
        // scaled offset of -1.4 gives 0.1, which is still above the 0.05 threshold.
        float dis_left = ((width / 2) + (resultPos.x - mCollider.center.x) * transform.lossyScale.x - mCirrusPoseOffsetData.toLeft);
        float dis_right = ((width / 2) - (resultPos.x - mCollider.center.x) * transform.lossyScale.x - mCirrusPoseOffsetData.toRight);
        float dis_up = ((heigth / 2) - (resultPos.y - mCollider.center.y) * transform.lossyScale.y - mCirrusPoseOffsetData.toHands);
        float dis_down = ((heigth / 2) + (resultPos.y - mCollider.center.y) * transform.lossyScale.y - mCirrusPoseOffsetData.toFeet);


        canMoveLeft = (dis_left > 0.05f) ? true : false;
        // With maxMoveHDist 1, a dis_left of 1.5 gives a weight of 1 and 0.1 gives 0.1.
        moveLeftWeight = Mathf.Clamp01(dis_left / maxMoveHDist);
        canMoveRight = (dis_right > 0.05) ? true : false;
        moveRightWeight = Mathf.Clamp01(dis_right / maxMoveHDist);
        canMoveUp = (dis_up > 0.05) ? true : false;
        moveUpWeight = Mathf.Clamp01(dis_up / maxMoveVDist);
        canMoveDown = (dis_down > 0.05) ? true : false;
        moveDownWeight = Mathf.Clamp01(dis_down / maxMoveVDist);
    }

    void checkJump(Vector3 playerPos)
    {
        if (!this.canMoveLeft && leftChains.Length > 0 && checkCanHJumping(playerPos))
        {
            canJumpLeft = true;
        }
        else
        {
            canJumpLeft = false;
        }

        if (!this.canMoveRight && rightChains.Length > 0 && checkCanHJumping(playerPos))
        {
            canJumpRight = true;
        }
        else
        {
            canJumpRight = false;
        }

        if (!this.canMoveUp && upChains.Length > 0 && checkCanVJumping(playerPos))
        {
            canJumpUp = true;
        }
        else
        {
            canJumpUp = false;
        }

        if (!this.canMoveDown && this.downChains.Length > 0 && checkCanVJumping(playerPos))
        {
            canJumpDown = true;
        }
        else
        {
            canJumpDown = false;
        }

        // Backward needs the point to be inside both the height band and the width band checked by
        // checkCanBJumping, whatever the movement flags say.
        if (this.backwardChains.Length > 0 && checkCanBJumping(playerPos))
        {
            canJumpBack = true;
        }
        else
        {
            canJumpBack = false;
        }
    }

    /// <summary>
    /// Half of each world extent places the matching face plane around mCenter.
    /// </summary>
    void initVariables(Vector3 size, Vector3 scale)
    {
        width = size.x * scale.x;
        heigth = size.y * scale.y;
        thickness = size.z * scale.z;

        mBackSurface = new Plane(mForwardDirection, mCenter + mForwardDirection * thickness / 2);
        mUpSurface = new Plane(UpDirection, mCenter + UpDirection * heigth / 2);
        mDownSurface = new Plane(-UpDirection, mCenter - UpDirection * heigth / 2);
        mRightSurface = new Plane(RightDirection, mCenter + RightDirection * width / 2);
        mLeftSurface = new Plane(-RightDirection, mCenter - RightDirection * width / 2);
    }

    /// <summary>
    /// The approach direction is ignored, so every caller gets the same clamped point on the back
    /// face.
    /// </summary>
    public override Vector3 getCatchPoint(JumpFromDirection fromDirection, Vector3 position)
    {
        return getCatchPoint(position);
    }

    /// <summary>
    /// Each jump direction is turned into the side the player arrives from on the target; jumping
    /// Left, for example, means arriving at the next object from its Right.
    /// </summary>
    public override ClimbableObject getCatchClimbObject(JumpToDirection toDirection, Vector3 position)
    {
        switch (toDirection)
        {
            case JumpToDirection.Left:
                return getCatchClimbObjectFromChains(JumpFromDirection.Right, leftChains, position);
            case JumpToDirection.Right:
                return getCatchClimbObjectFromChains(JumpFromDirection.Left, rightChains, position);
            case JumpToDirection.Up:
                return getCatchClimbObjectFromChains(JumpFromDirection.Down, upChains, position);
            case JumpToDirection.Down:
                return getCatchClimbObjectFromChains(JumpFromDirection.Up, downChains, position);
            case JumpToDirection.Backward://上部的跳跃比较特殊
                return getCatchClimbObjectFromChains(JumpFromDirection.Forward, backwardChains, position);
            default:
                return null;
        }
    }

    /// <summary>
    /// The first entry alone decides the ladder and cirrus cases, which return it directly with
    /// JumpType 1 or 3. Otherwise, arrivals from left or right take the entry whose catch point is
    /// nearest, and up, down or forward arrivals take the first entry that accepts the catch; both
    /// of these set JumpType 2. Whenever null is returned, the animator is left untouched.
    /// </summary>
    ClimbableObject getCatchClimbObjectFromChains(JumpFromDirection fromDiretion, ClimbableObject[] chains, Vector3 playerPos)
    {
        int chainsCount = chains.Length;
        if (chains.Length == 0)
        {
            return null;
        }
        if (chains[0] as ClimbableLadder != null)
        {
            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat("JumpType", 1);//1梯子2横向边缘3转身
            return chains[0];
        }
        else if (chains[0] as ClimbableCirrus != null)
        {
            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat("JumpType", 3);
            return chains[0];
        }
        else if (fromDiretion == JumpFromDirection.Left || fromDiretion == JumpFromDirection.Right)
        {
            //常规环境
            //横向&边缘，采用就近原则
            float maxDis = 1000;
            ClimbableObject so = null;
            for (int i = 0; i < chainsCount; i++)
            {
                float tempDis = 1000;
                tempDis = Vector3.Distance(chains[i].getCatchPoint(fromDiretion, playerPos), playerPos);
                // The search starts at 1000, so a candidate whose catch point is 1000 or more away
                // is never chosen; if none is closer, the method falls through to null.
                if (tempDis < maxDis)
                {
                    maxDis = tempDis;
                    so = chains[i];
                }
            }
            if (so != null)
            {
                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat("JumpType", 2);
                return so;
            }
        }
        else
        {
            //真上面
            for (int i = 0; i < chainsCount; i++)
            {
                // Entries are tried in array order, and the first one that accepts wins even when
                // a later one would be closer.
                if (chains[i].checkCanCatchMeWithJumping(fromDiretion, playerPos))
                {
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat("JumpType", 2);
                    return chains[i];
                }
            }
        }
        return null;
    }

    ClimbableObject GetTargetClimbObject(JumpToDirection fromDiretion, ClimbableObject[] chains, Vector3 playerPos)
    {
        int chainsCount = chains.Length;
        float maxDis = 1000;
        ClimbableObject so = null;
        for (int i = 0; i < chainsCount; i++)
        {
            if (fromDiretion == JumpToDirection.Left || fromDiretion == JumpToDirection.Right)
            {
                //常规环境
                if (chains[i].getType() == ClimbableObjectType.Ladder)
                {
                    if (playerPos.y > (chains[i] as ClimbableLadder).DownPoint.y && playerPos.y < (chains[i] as ClimbableLadder).UpPoint.y)
                    {
                        so = chains[i];
                        return so;
                    }
                }
                else if (chains[i].getType() == ClimbableObjectType.Edge)
                {
                    float tempDis = 1000;
                    if (fromDiretion == JumpToDirection.Left)
                    {
                        tempDis = Vector3.Distance((chains[i] as ClimbableEdge).rightPoint, playerPos);
                    }
                    else if (fromDiretion == JumpToDirection.Right)
                    {
                        tempDis = Vector3.Distance((chains[i] as ClimbableEdge).leftPoint, playerPos);
                    }

                    if (tempDis < maxDis)
                    {
                        maxDis = tempDis;
                        so = chains[i];
                    }
                }
            }
            else if (fromDiretion == JumpToDirection.Backward || fromDiretion == JumpToDirection.Down)
            {
                //真上面
                if (chains[i].getType() == ClimbableObjectType.Ladder)
                {
                    continue;
                }
                else if (chains[i].getType() == ClimbableObjectType.Edge)
                {

                }
            }
        }
        return so;
    }

    /// <summary>
    /// fromDiretion is unused; the only test is that the local x lies within the full width.
    /// InverseTransformVector turns the world-sized half-width along RightDirection into local
    /// units so it can be compared with the local position.
    /// </summary>
    public override bool checkCanCatchMeWithJumping(JumpFromDirection fromDiretion, Vector3 playerPos)
    {
        Vector3 resultPos = mCollider.transform.InverseTransformPoint(playerPos);
        Vector3 localRightDirection = mCollider.transform.InverseTransformVector(RightDirection);
        Vector3 limitPos_left = mCollider.center - (width / 2 * localRightDirection);
        Vector3 limitPos_right = mCollider.center + (width / 2 * localRightDirection);
        if (resultPos.x < limitPos_left.x || resultPos.x > limitPos_right.x)
        {
            return false;
        }
        return true;
    }

    public override ClimbableObjectType getType()
    {
        return ClimbableObjectType.Cirrus;
    }

    /// <summary>
    /// Clamps the position to the face shrunk by the four pose insets, projects it onto the back
    /// plane, then steps toWall units along -mForwardDirection so the pose stands off the surface.
    /// </summary>
    Vector3 getCatchPoint(Vector3 playerPos)
    {
        Vector3 catchPoint = Vector3.zero;
        Vector3 resultPos = mCollider.transform.InverseTransformPoint(playerPos);
        // The clamp is done in scaled local units so that it matches the world-sized offsets, and
        // the TransformPoint after the clamps undoes the scaling on the way back to world space.
        resultPos = new Vector3(resultPos.x * transform.lossyScale.x, resultPos.y * transform.lossyScale.y, resultPos.z * transform.lossyScale.z);
        Vector3 scaledCenter = Vector3.Scale(mCollider.center, transform.lossyScale);
        // If RightDirection is (1,0,0), width is 4, toLeft is 0.5 and the scaled centre x is 0,
        // the left limit is -1.5, so a scaled x of -3 is clamped to -1.5.
        Vector3 limitPos_left = scaledCenter - (width / 2 - mCirrusPoseOffsetData.toLeft) * RightDirection;
        Vector3 limitPos_right = scaledCenter + (width / 2 - mCirrusPoseOffsetData.toRight) * RightDirection;
        Vector3 limitPos_down = scaledCenter - (heigth / 2 - mCirrusPoseOffsetData.toFeet) * UpDirection;
        Vector3 limitPos_up = scaledCenter + (heigth / 2 - mCirrusPoseOffsetData.toHands) * UpDirection;

        //横向限制
        if (resultPos.x >= limitPos_left.x && resultPos.x <= limitPos_right.x)
        {

        }
        else if (resultPos.x < limitPos_left.x)
        {
            // A coordinate already inside its range goes through the empty branch unchanged; only
            // an out-of-range value is replaced by the nearer limit.
            resultPos = new Vector3(limitPos_left.x, resultPos.y, resultPos.z);
        }
        else
        {
            resultPos = new Vector3(limitPos_right.x, resultPos.y, resultPos.z);
        }

        //纵向限制
        if (resultPos.y >= limitPos_down.y && resultPos.y <= limitPos_up.y)
        {

        }
        else if (resultPos.y < limitPos_down.y)
        {
            resultPos = new Vector3(resultPos.x, limitPos_down.y, resultPos.z);
        }
        else
        {
            resultPos = new Vector3(resultPos.x, limitPos_up.y, resultPos.z);
        }

        playerPos = mCollider.transform.TransformPoint(new Vector3(resultPos.x / transform.lossyScale.x, resultPos.y / transform.lossyScale.y, resultPos.z / transform.lossyScale.z));
        // Projecting onto the back plane removes the depth, so the distance from the wall comes
        // from toWall alone.
        Vector3 backPoint = MathHelper.ProjectPointOnPlane(playerPos, mBackSurface);
        catchPoint = backPoint - mCirrusPoseOffsetData.toWall * mForwardDirection;
        return catchPoint;
    }

    /// <summary>
    /// Accepts a local y between the centre moved heigth/2 - toFeet against UpDirection and the
    /// centre moved heigth/2 - toHands along it, both in local units; x and z are not checked.
    /// </summary>
    bool checkCanHJumping(Vector3 playerPos)
    {
        Vector3 resultPos = mCollider.transform.InverseTransformPoint(playerPos);
        Vector3 localRightVec = mCollider.transform.InverseTransformVector(UpDirection);
        Vector3 limitPos_up = mCollider.center - (heigth / 2 - mCirrusPoseOffsetData.toFeet) * localRightVec;
        Vector3 limitPos_down = mCollider.center + (heigth / 2 - mCirrusPoseOffsetData.toHands) * localRightVec;
        if (resultPos.y < limitPos_up.y || resultPos.y > limitPos_down.y)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Uses the same width insets as the horizontal clamp in getCatchPoint, but works in unscaled
    /// local units and returns false instead of clamping; y and z are ignored.
    /// </summary>
    bool checkCanVJumping(Vector3 playerPos)
    {
        Vector3 resultPos = mCollider.transform.InverseTransformPoint(playerPos);
        Vector3 localRightDirection = mCollider.transform.InverseTransformVector(RightDirection);
        Vector3 limitPos_left = mCollider.center - (width / 2 - mCirrusPoseOffsetData.toLeft) * localRightDirection;
        Vector3 limitPos_right = mCollider.center + (width / 2 - mCirrusPoseOffsetData.toRight) * localRightDirection;
        if (resultPos.x < limitPos_left.x || resultPos.x > limitPos_right.x)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Passes only when the point is inside both the checkCanHJumping height band and the
    /// checkCanVJumping width band.
    /// </summary>
    bool checkCanBJumping(Vector3 playerPos)
    {
        Vector3 resultPos = mCollider.transform.InverseTransformPoint(playerPos);
        Vector3 localUpVector = mCollider.transform.InverseTransformVector(UpDirection);
        Vector3 localRightDirection = mCollider.transform.InverseTransformVector(RightDirection);
        Vector3 limitPos_vertical_up = mCollider.center - (heigth / 2 - mCirrusPoseOffsetData.toFeet) * localUpVector;
        Vector3 limitPos_vertical_down = mCollider.center + (heigth / 2 - mCirrusPoseOffsetData.toHands) * localUpVector;
        Vector3 limitPos_horizontal_left = mCollider.center - (width / 2 - mCirrusPoseOffsetData.toLeft) * localRightDirection;
        Vector3 limitPos_horizontal_right = mCollider.center + (width / 2 - mCirrusPoseOffsetData.toRight) * localRightDirection;
        if (resultPos.x < limitPos_horizontal_left.x || resultPos.x > limitPos_horizontal_right.x
            || resultPos.y < limitPos_vertical_up.y || resultPos.y > limitPos_vertical_down.y)
        {
            return false;
        }
        return true;
    }

    Vector3 getJumpLeftPoint(Vector3 position)
    {
        Vector3 resultPos = position;
        resultPos = MathHelper.ProjectPointOnPlane(resultPos, mLeftSurface) + mCirrusPoseOffsetData.toLeft * RightDirection;
        resultPos = MathHelper.ProjectPointOnPlane(resultPos, mBackSurface) - mCirrusPoseOffsetData.toWall * mForwardDirection;
        return resultPos;
    }

    Vector3 getJumpRightPoint(Vector3 position)
    {
        Vector3 resultPos = position;
        resultPos = MathHelper.ProjectPointOnPlane(resultPos, mRightSurface) - mCirrusPoseOffsetData.toRight * RightDirection;
        resultPos = MathHelper.ProjectPointOnPlane(resultPos, mBackSurface) - mCirrusPoseOffsetData.toWall * mForwardDirection;
        return resultPos;
    }

    Vector3 getJumpUpPoint(Vector3 position)
    {
        Vector3 resultPos = position;
        resultPos = MathHelper.ProjectPointOnPlane(resultPos, mUpSurface) - mCirrusPoseOffsetData.toHands * UpDirection;
        resultPos = MathHelper.ProjectPointOnPlane(resultPos, mBackSurface) - mCirrusPoseOffsetData.toWall * mForwardDirection;
        return resultPos;
    }
    Vector3 getJumpDownPoint(Vector3 position)
    {
        Vector3 resultPos = position;
        resultPos = MathHelper.ProjectPointOnPlane(resultPos, mDownSurface) - mCirrusPoseOffsetData.toHands * -UpDirection;
        resultPos = MathHelper.ProjectPointOnPlane(resultPos, mBackSurface) - mCirrusPoseOffsetData.toWall * mForwardDirection;
        return resultPos;
    }
    Vector3 getJumpForwardPoint(Vector3 position)
    {
        Vector3 resultPos = position;
        resultPos = MathHelper.ProjectPointOnPlane(resultPos, mBackSurface) - mCirrusPoseOffsetData.toWall * mForwardDirection;
        return resultPos;
    }


    /// <summary>
    /// Vector3.Angle is unsigned, so any facing within 60 degrees of this object's forward passes,
    /// whether the tilt is sideways, upward or downward.
    /// </summary>
    public bool checkCanJumpToCirrus(Transform player)
    {
        float yaw = Vector3.Angle(transform.forward, player.forward);
        if (yaw <= 60)
        {
            return true;
        }
        return false;
    }
}
