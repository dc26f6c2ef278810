/*
 * Models a box-shaped climbable cliff edge from its trigger BoxCollider. Start reads the collider
 * once to get the width, height, thickness and centre, and builds four bounding planes: back, top,
 * right and left. The player code calls checkCanCatch to test whether a position can grab the
 * edge, and checkLimit to refresh the move and turn flags and weights. The get...Point methods
 * place hands and body by projecting the player onto the back and top planes and stepping away by
 * pose offsets. getCatchClimbObject picks the next object from the chain fields, and the cached
 * centre and planes keep their Start values afterwards.
 */
using DentedPixel;
using HighlightingSystem;
using UnityEngine;
using Quiet.Inputs;
using Quiet.Math;

public class ClimbableCliff : ClimbableObject
{
    /// <summary>
    /// Neighbour the player turns onto at the left end; checkTurn offers this turn only once
    /// leftward movement is blocked, and OnDrawGizmos links this edge's left end to the neighbour's
    /// right end.
    /// </summary>
    public ClimbableCliff leftTurnPart;                                       //向左转到的对象，没有则为null
    /// <summary>
    /// Right-hand counterpart of leftTurnPart, linked from this edge's right end to the neighbour's
    /// left end.
    /// </summary>
    public ClimbableCliff rightTurnPart;                                      //向右转到的对象，没有则为null
    /// <summary>
    /// The single left and right chains are returned by getCatchClimbObject with no reach test,
    /// while the up, down and backward arrays are scanned in order for the first entry whose
    /// checkCanCatchMeWithJumping passes.
    /// </summary>
    [Header("Outer Chains")]
    public ClimbableObject leftChain;                                         //左侧延伸出去到的对象
    public ClimbableObject rightChain;                                        //右侧延伸出去到的对象
    public ClimbableObject[] upChains;                                        //上面延伸出去到的对象
    public ClimbableObject[] downChains;                                      //下面延伸出去到的对象
    public ClimbableObject[] backwardChains;                                  //后面跳出去到的对象

    /// <summary>
    /// World-unit sizes: collider size on each local axis times lossyScale, so a collider 4 wide
    /// under scale 0.5 gives width 2.
    /// </summary>
    private float width;                                                      //宽度
    private float thinkness;                                                  //厚度
    private float heigth;                                                     //高度

    /// <summary>
    /// Planes through the box faces with outward normals (forward, up, right, minus right), so
    /// GetDistanceToPoint is negative on the inner side of each face.
    /// </summary>
    private Plane mBackSurface;                                               //背面的平面
    private Plane mUpSurface;                                                 //上面的平面
    private Plane mRightSurface;                                              //右侧的平面
    private Plane mLeftSurface;                                               //左侧的平面

    /// <summary>
    /// World-space collider centre captured once in Start; leftPoint, rightPoint and the planes
    /// derive from it and do not follow the object if it moves later.
    /// </summary>
    private Vector3 mCenter;                                                  //中心位置
    private BoxCollider mCollider;                                            //碰撞体

    private Vector2 checkCatchBoundsRange;                                    //检查是否可抓攀爬的范围

    /// <summary>
    /// Pose distances (to wall, hands, feet, left, right) fetched by key in Start; the climb set
    /// places the hanging body and the jump set bounds the catch test and the clamp range.
    /// </summary>
    private PlayerPoseOffsetData mClimbPoseOffsetData;
    private PlayerPoseOffsetData mJumpPoseOffsetData;

    public bool canBeOnTop = true;                                            //是否可以攀爬到顶端

    //边的左侧延伸点
    public Vector3 leftPoint
    {
        get
        {
            // Example: width 2 puts leftPoint 1 unit from the centre along minus transform.right;
            // rightPoint mirrors it on the other side.
            return mCenter - width / 2 * mRightDirection;
        }
    }

    //边的右侧延伸点
    public Vector3 rightPoint
    {
        get
        {
            return mCenter + width / 2 * mRightDirection;
        }
    }

    //是否可以前往左方
    public bool canMoveLeft { get; private set; }

    //是否可以前往右方
    public bool canMoveRight { get; private set; }

    //是否可以前往上方
    public bool canMoveUp { get; private set; }

    //是否可以前往下方
    public bool canMoveDown { get; private set; }

    //是否可以转向左方
    public bool canTurnLeft { get; private set; }

    //是否可以转向右方
    public bool canTurnRight { get; private set; }

    //是否向内翻转
    public bool inOrOut { get; private set; }

    //左方转折的角度
    public float moveLeftWeight { get; private set; }

    //右方转折的角度
    public float moveRightWeight { get; private set; }

    //边的右方向
    private Vector3 mRightDirection
    {
        // Read live from the transform on each access, whereas the planes built from it keep the
        // rotation they had in Start.
        get
        {
            return transform.right;
        }
    }

    //边的上方向
    private Vector3 mUpDirection
    {
        get
        {
            return transform.up;
        }
    }

    /// <summary>
    /// mCollider must be assigned and mCenter computed before initVariables runs, because the
    /// planes pass through mCenter; the pose data must also be set here before any check or point
    /// method is called.
    /// </summary>
    private void Start()
    {
        //解析碰撞体的信息
        mCollider = GetComponent<BoxCollider>();
        // As a trigger, the collider reports overlaps without physically blocking the player.
        mCollider.isTrigger = true;
        mCenter = transform.TransformPoint(mCollider.center);
        initVariables(mCollider.size, transform.lossyScale);

        //是否可以被抓取攀爬的默认设置
        checkCatchBoundsRange = new Vector2(0.4f, 0.2f);                       //默认方向是左右相距0.4米，自身相距0.2米抓取范围

        //设置错误的变量
        canMoveUp = false;
        // canMoveUp and canMoveDown are set false here and nothing in this class sets them again.
        canMoveDown = false;

        //初始化边缘的姿势数据
        mClimbPoseOffsetData = PlayerPoseOffset.instance["Cliff"];
        mJumpPoseOffsetData = PlayerPoseOffset.instance["Jump"];
    }

    /**
     * 检查是否能抓取
     */
    public bool checkCanCatch(Vector3 playerPos)
    {
        //检查是否可以被跳跃抓取
        if (!checkCanCatchMeWithJumping(JumpFromDirection.Down, playerPos)) return false;

        //检查玩家是否处于边缘的边缘界面上
        float distance_other = mBackSurface.GetDistanceToPoint(playerPos);     //与背面的距离
        // Both normals point outward, so a player hanging behind the back face and below the top
        // face gets two negative distances.
        float distance_H = mUpSurface.GetDistanceToPoint(playerPos);           //与上面的距离
        // A positive distance means the player is in front of the back face or above the top, so
        // the edge cannot be caught from there.
        if (distance_other > 0 || distance_H > 0) return false;                  //下面的判定如果是反方向也是可以的

        //检查玩家是否超越抓取范围
        bool checkHit = (-distance_H <= mJumpPoseOffsetData.toFeet && - distance_H >= mJumpPoseOffsetData.toHands);
        // -distance_H is the depth below the top and must lie between the jump pose's toHands and
        // toFeet; -distance_other is the depth behind the back face, capped at toWall. Example:
        // with toHands 1.5 and toFeet 2, a point 1.7 below the top passes and one 1.2 below fails.
        bool checkBackHit = -distance_other <= mJumpPoseOffsetData.toWall;
        if (!checkHit || !checkBackHit) return false;

        //返回
        return true;
    }

    /**
     * 检查判定结果
     */
    public void checkLimit(Vector3 playerPos, float maxMoveDist)
    {
        // Must run before the move and turn flags are read; checkMove has to come first because
        // checkTurn only offers a turn once canMoveLeft or canMoveRight is false.
        checkMove(playerPos, maxMoveDist);
        checkTurn();
    }

    /**
     * 检查向左或向右移动
     */
    private void checkMove(Vector3 playerPos, float maxMoveDist)
    {
        //将玩家的位置转换到collider的localSpace中
        Vector3 playerLocalPos = mCollider.transform.InverseTransformPoint(playerPos);
        
        //检查向左移动
        float localPos = (playerLocalPos.x - mCollider.center.x) * transform.lossyScale.x;                 //玩家当前直线语境下与中心点的偏移
        // localPos is the player's signed offset from the collider centre along the edge in world
        // units. Example: width 2, localPos 0.5, climb toLeft 0.3 gives moveLeftDist 1 + 0.5 - 0.3
        // = 1.2.
        float moveLeftDist = width / 2 + localPos - mClimbPoseOffsetData.toLeft;                 //能向左前往的距离
        // Within 0.05 of the left limit, or past it, leftward movement is blocked.
        canMoveLeft = !(moveLeftDist <= 0.05f);                                             //向左能否移动
        // Fraction of maxMoveDist still available, clamped to 0..1: 1.2 left with maxMoveDist 0.6
        // gives 1, and 0.3 left gives 0.5.
        moveLeftWeight = Mathf.Clamp01(moveLeftDist / maxMoveDist);                                        //向左前往的最大距离

        //检查向右移动
        float moveRightDist = width / 2 - localPos - mClimbPoseOffsetData.toRight;               //能向右前往的距离
        // Mirror of the left case: a player at 0.5 with toRight 0.3 leaves 1 - 0.5 - 0.3 = 0.2, so
        // the move is allowed with weight 0.2 / maxMoveDist.
        canMoveRight = !(moveRightDist <= 0.05);                                            //向右能否移动
        moveRightWeight = Mathf.Clamp01(moveRightDist / maxMoveDist);                                        //向右前往的最大距离
    }

    /**
     * 检验向左或向右翻转
     */
    private void checkTurn()
    {
        //检查向左翻转
        canTurnLeft = (!canMoveLeft && leftTurnPart != null);                               //能否向左翻转
        // A turn is offered only when the move that way is blocked and a neighbour is assigned.
        if (canTurnLeft)                                                                   //能向左翻转的话
        {
            // inOrOut is set by whether the neighbour's forward direction lies within 10 degrees
            // of RightDirection; for the left turn the result is negated.
            inOrOut = !(Vector3.Angle(leftTurnPart.mForwardDirection, RightDirection) < 10f);
        }

        //检查向右翻转
        canTurnRight = (!canMoveRight && rightTurnPart != null);                            //能否向右翻转
        if (canTurnRight)                                                                   //能够向右翻转的话
        {
            // When both turns are possible the right-hand check runs last, so its inOrOut value is
            // the one kept.
            inOrOut = Vector3.Angle(rightTurnPart.mForwardDirection, RightDirection) < 10f;
        }
    }

    /*
     * 刷新变量
     */
    private void initVariables(Vector3 size, Vector3 scale)
    {
        width = size.x * scale.x;
        heigth = size.y * scale.y;
        thinkness = size.z * scale.z;

        // Each plane sits half a dimension from mCenter along its outward normal, so together they
        // bound the box faces that the point methods project onto.
        mBackSurface = new Plane(mForwardDirection, mCenter + mForwardDirection * thinkness / 2);
        mUpSurface = new Plane(mUpDirection, mCenter + mUpDirection * heigth / 2);
        mRightSurface = new Plane(mRightDirection, mCenter + mRightDirection * width / 2);
        mLeftSurface = new Plane(-mRightDirection, mCenter - mRightDirection * width / 2);
    }

    /**
     * 获取抓取点
     * @param fromDirection 从哪个方向跳过来的
     * @param position 人的位置点
     */
    public override Vector3 getCatchPoint(JumpFromDirection fromDirection, Vector3 position)
    {
        //依据不同的方向获取不同的点
        switch (fromDirection)
        {
            // Side jumps land at the fixed inset ends of the edge, while up, down and forward
            // jumps land at the point along the edge nearest the player.
            case JumpFromDirection.Left:
                return getJumpLeftPoint();
            case JumpFromDirection.Right:
                return getJumpRightPoint();
            case JumpFromDirection.Up:
            case JumpFromDirection.Down:
            case JumpFromDirection.Forward:
                return getCatchPoint(position);
            // Unlisted directions yield Vector3.zero.
            default:
                return default(Vector3);
        }
    }

    /**
     * 返回接下来攀爬的物体
     * @param toDirection 去的方向
     * @param position 人的位置
     */
    public override ClimbableObject getCatchClimbObject(JumpToDirection toDirection, Vector3 position)
    {
        switch (toDirection)
        {
            // Other directions pass the side the target is reached from: jumping up meets the
            // target from below, hence JumpFromDirection.Down.
            case JumpToDirection.Left:
                return leftChain;
            case JumpToDirection.Right:
                return rightChain;
            case JumpToDirection.Up:
                return getCatchClimbObjectFromChains(JumpFromDirection.Down, upChains, position);
            case JumpToDirection.Down:
                return getCatchClimbObjectFromChains(JumpFromDirection.Up, downChains, position);
            case JumpToDirection.Backward:
                return getCatchClimbObjectFromChains(JumpFromDirection.Forward, backwardChains, position);
            // Unlisted directions yield no target.
            default:
                return null;
        }
    }

    /**
     * 检查四周是否可以抓取
     */
    private ClimbableObject getCatchClimbObjectFromChains(JumpFromDirection fromDiretion, ClimbableObject[] chains, Vector3 playerPos)
    {
        //遍历所有的chains，检验谁可以被跳跃抓取
        int chainsLen = chains.Length;
        // The first match wins, so array order sets priority when several chains are reachable.
        for (int i = 0; i < chainsLen; i++)
        {
            //检查是否有可以被跳跃抓取的对象
            if (chains[i].checkCanCatchMeWithJumping(fromDiretion, playerPos))
            {
                //返回获取到的对象
                return chains[i];
            }
        }

        //没有则返回为null
        return null;
    }

    /**
     * 检测是否可以通过跳跃抓取自己
     */
    public override bool checkCanCatchMeWithJumping(JumpFromDirection fromDiretion, Vector3 playerPos)
    {
        //获取了playerPos在localSpace下的位置，然后计算是否在碰撞体的宽度范围边界内
        Vector3 localPointPos = mCollider.transform.InverseTransformPoint(playerPos);
        // The collider sits on this transform, so transform.right in its local space is about
        // (1/lossyScale.x, 0, 0), and width/2 times it equals size.x/2. Example: size.x 4, scale
        // 0.5 gives width 2, rightDirection.x 2 and a half-extent of 2.
        Vector3 rightDirection = mCollider.transform.InverseTransformVector(mRightDirection);
        Vector3 toLeftEdge = mCollider.center - width / 2 * rightDirection;
        // Only local x is compared; height, depth and the approach direction play no part in the
        // result.
        Vector3 toRightEdge = mCollider.center + width / 2 * rightDirection;

        //返回操作结果
        return localPointPos.x >= toLeftEdge.x && localPointPos.x <= toRightEdge.x;
    }

    public override ClimbableObjectType getType()
    {
        // Reports the Edge type, the same value ClimbableEdge returns.
        return ClimbableObjectType.Edge;
    }

    /// <summary>
    /// The two projections land on the top-back edge line level with the player; the left hand then
    /// sits 0.05 below it and 0.13 toward minus right.
    /// </summary>
    public Vector3 getLeftHandPoint(Vector3 playerPos)
    {
        //计算人物在边界线上的点，然后根据偏移量计算点
        Vector3 projectPoint = MathHelper.ProjectPointOnPlane(playerPos, mBackSurface);
             projectPoint = MathHelper.ProjectPointOnPlane(projectPoint, mUpSurface);

        Vector3 point = projectPoint - 0.05f * mUpDirection - 0.13f * mRightDirection;

        //返回最终的结果
        return point;
    }

    public Vector3 getRightHandPoint(Vector3 playerPos)
    {
        //计算人物在边界线上的点，然后根据偏移量计算点
        Vector3  projectPoint = MathHelper.ProjectPointOnPlane(playerPos, mBackSurface);
        projectPoint = MathHelper.ProjectPointOnPlane(projectPoint, mUpSurface);

        // Same edge point as the left hand, shifted 0.13 toward plus right instead.
        Vector3 point = projectPoint - 0.05f * mUpDirection + 0.13f * mRightDirection;

        //返回最终的结果
        return point;
    }

    /// <summary>
    /// Body position under the edge for the jump pose: the edge point moved toWall away from the
    /// wall along minus forward and toHands down.
    /// </summary>
    public Vector3 getUpWallPos(Vector3 playerPos)
    {
        //计算人物在边界线上的点，然后根据偏移量计算点
        Vector3 projectPoint = MathHelper.ProjectPointOnPlane(playerPos, mBackSurface);
             projectPoint = MathHelper.ProjectPointOnPlane(projectPoint, mUpSurface);

        Vector3 point = projectPoint - mJumpPoseOffsetData.toWall * mForwardDirection - mJumpPoseOffsetData.toHands * mUpDirection; 

        //返回最终的结果
        return point;
    }

    public Vector3 getLeftTurnPoint(Vector3 playerPos)
    {
        //计算人物在边界线上的点，然后根据偏移量计算点
        Vector3 projectPoint = MathHelper.ProjectPointOnPlane(playerPos, mBackSurface);
             projectPoint = MathHelper.ProjectPointOnPlane(projectPoint, mUpSurface);
             // A third projection, onto the left plane, moves the point to the left-end corner of
             // the edge.
             projectPoint = MathHelper.ProjectPointOnPlane(projectPoint, mLeftSurface);

        // After the wall and hand offsets, subtracting toLeft times minus right moves the body
        // toLeft inward along plus right.
        Vector3 point = projectPoint - mClimbPoseOffsetData.toWall * mForwardDirection - mClimbPoseOffsetData.toHands * mUpDirection - mClimbPoseOffsetData.toLeft * (-mRightDirection);

        //返回最终的结果
        return point;
    }

    public Vector3 getRightTurnPoint(Vector3 playerPos)
    {
        //计算人物在边界线上的点，然后根据偏移量计算点
        Vector3 projectPoint = MathHelper.ProjectPointOnPlane(playerPos, mBackSurface);
             projectPoint = MathHelper.ProjectPointOnPlane(projectPoint, mUpSurface);
             // The right-plane projection gives the right-end corner.
             projectPoint = MathHelper.ProjectPointOnPlane(projectPoint, mRightSurface);

        // Here the body is pulled inward along minus right by the climb toLeft distance.
        Vector3 point = projectPoint - mClimbPoseOffsetData.toWall * mForwardDirection - mClimbPoseOffsetData.toHands * mUpDirection - mClimbPoseOffsetData.toLeft * mRightDirection;

        //返回最终的结果
        return point;
    }

    //根据玩家的位置，计算出可抓取点
    public Vector3 getCatchPoint(Vector3 playerPos)
    {
        //计算人物在边界线上的点，然后根据偏移量计算点
        Vector3 projectPoint = MathHelper.ProjectPointOnPlane(playerPos, mBackSurface);
        // This gives the edge point level with the player, which the next line moves off the wall
        // and down by the climb pose offsets.
        projectPoint = MathHelper.ProjectPointOnPlane(projectPoint, mUpSurface);

        Vector3 point = projectPoint - mClimbPoseOffsetData.toWall * mForwardDirection - mClimbPoseOffsetData.toHands * mUpDirection;

        //将该点转换到collider的localSpace下，确定是否位于collider的localSpace包围盒内部
        Vector3 localPointPos = mCollider.transform.InverseTransformPoint(playerPos);
        // The allowed range in local x is inset from each end by the jump pose's toLeft and
        // toRight, converted to local units through rightDirection. Example: size.x 4, scale 1,
        // toLeft 0.3 puts the left limit at centre.x - 1.7.
        Vector3 rightDirection = mCollider.transform.InverseTransformVector(mRightDirection);
        Vector3 toLeftEdge = mCollider.center - (width / 2 - mJumpPoseOffsetData.toLeft) * rightDirection;
        Vector3 toRightEdge = mCollider.center + (width / 2 - mJumpPoseOffsetData.toRight) * rightDirection;
        // The body point is brought into local space so that only its x needs replacing at a
        // limit.
        Vector3 finalLocalPos = mCollider.transform.InverseTransformPoint(point);

        //检查是否超越左侧边界
        if (localPointPos.x < toLeftEdge.x)
        {
            // The test uses the player's own local x, not the body point; only x is replaced, so y
            // and z keep the body offsets.
            finalLocalPos = new Vector3(toLeftEdge.x, finalLocalPos.y, finalLocalPos.z);
        }

        //检查是否超越右侧边界
        if (localPointPos.x > toRightEdge.x)
        {
            finalLocalPos = new Vector3(toRightEdge.x, finalLocalPos.y, finalLocalPos.z);
        }

        //转换到worldSpace下并进行返回
        point = mCollider.transform.TransformPoint(finalLocalPos);
        return point;
    }

    /**
     * 获取向左跳动抓取的接合点
     */
    private Vector3 getJumpLeftPoint()
    {
        //记录左边的抛射点，然后计算点
        Vector3 point = leftPoint + mClimbPoseOffsetData.toLeft * mRightDirection;
             // The left end is moved inward by climb toLeft, placed on the top plane and dropped
             // toHands, then placed on the back plane and stepped toWall away from the wall.
             point = MathHelper.ProjectPointOnPlane(point, mUpSurface) - mClimbPoseOffsetData.toHands * mUpDirection;
             point = MathHelper.ProjectPointOnPlane(point, mBackSurface) - mClimbPoseOffsetData.toWall * mForwardDirection;

        //返回最终的结果
        return point;
    }

    /**
     * 获取向右跳动抓取的接合点
     */
    private Vector3 getJumpRightPoint()
    {
        //记录右边的抛射点，然后计算点
        Vector3 point = rightPoint - mClimbPoseOffsetData.toRight * mRightDirection;
             // Mirror for the right end; adding toHands times minus up equals moving down along
             // up.
             point = MathHelper.ProjectPointOnPlane(point, mUpSurface) + mClimbPoseOffsetData.toHands * -mUpDirection;
             point = MathHelper.ProjectPointOnPlane(point, mBackSurface) + mClimbPoseOffsetData.toWall * -mForwardDirection;

        //返回最终的结果
        return point;
    }

    /**
     * Draw Gizmos
     */
    private void OnDrawGizmos()
    {
        // Drawing is limited to play mode because leftPoint, rightPoint and mCenter are only valid
        // after Start.
        if (!Application.isPlaying) return;

        // A red sphere marks the left end, with a line to the neighbour's right end; the right
        // side uses green the same way.
        if (leftTurnPart != null)
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(leftPoint, 0.1f);
            Gizmos.DrawLine(leftPoint, leftTurnPart.rightPoint);
        }

        if (rightTurnPart != null)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(rightPoint, 0.1f);
            Gizmos.DrawLine(rightPoint, rightTurnPart.leftPoint);
        }

        // The centre marker uses whichever colour was set last.
        Gizmos.DrawWireSphere(mCenter, 0.1f);
    }
}
