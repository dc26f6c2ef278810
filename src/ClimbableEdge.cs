/*
 * Models a climbable ledge from a trigger BoxCollider whose geometry follows the object. Update
 * rebuilds width, height, thickness and the four bounding planes whenever transform.position
 * changes. The player code calls checkCanCatch to test a grab and checkLimit to refresh the move,
 * turn and jump flags in that order. The point methods place the body by projecting onto the
 * top-back edge and applying climb pose offsets. getCatchClimbObject selects the next object from
 * the chain arrays and, as a side effect, writes a JumpType float on the player's animator through
 * Const.playerGlobalVariableAgent.
 */
using DentedPixel;
using HighlightingSystem;
using UnityEngine;
using Quiet.Inputs;
using Quiet.Math;

public class ClimbableEdge : ClimbableObject
{
    /// <summary>
    /// When true, checkJump never offers an upward jump, even with up chains assigned.
    /// </summary>
    public bool canBeOnTop;                                                   //是否可以攀爬到顶端
    /// <summary>
    /// A neighbour is offered by checkTurn only after movement that way is blocked.
    /// </summary>
    public ClimbableEdge leftTurnPart;                                        //向左转到的对象，没有则为null
    public ClimbableEdge rightTurnPart;                                       //向右转到的对象，没有则为null
    /// <summary>
    /// An empty array disables that direction in checkJump and makes the chain search return null.
    /// </summary>
    [Header("Outer Chains")]
    public ClimbableObject[] leftChains;                                      //左侧延伸出去到的对象
    public ClimbableObject[] rightChains;                                     //右侧延伸出去到的对象
    public ClimbableObject[] upChains;                                        //上面延伸出去到的对象
    public ClimbableObject[] downChains;                                      //下面延伸出去到的对象
    public ClimbableObject[] backwardChains;                                  //后面跳出去到的对象

    /// <summary>
    /// World-unit sizes, collider size times lossyScale, recomputed by RefreshVariables.
    /// </summary>
    private float width;                                                      //宽度
    private float thinkness;                                                  //厚度
    private float heigth;                                                     //高度

    /// <summary>
    /// Outward-normal planes through the box faces, rebuilt whenever the edge moves.
    /// </summary>
    private Plane mBackSurface;                                               //背面的平面
    private Plane mUpSurface;                                                 //上面的平面
    private Plane mRightSurface;                                              //右侧的平面
    private Plane mLeftSurface;                                               //左侧的平面

    /// <summary>
    /// Position at the last refresh; Update compares against it, so a change of position, not of
    /// rotation or scale alone, triggers RefreshVariables.
    /// </summary>
    private Vector3 lastPosition;                                             //上一帧的位置
    private BoxCollider mCollider;                                            //碰撞体
    private Vector2 checkCatchBoundsRange;                                    //检查是否可抓攀爬的范围

    /// <summary>
    /// The climb set positions the hanging body and sets the clamp range; the jump set bounds the
    /// catch test.
    /// </summary>
    private PlayerPoseOffsetData mClimbPoseOffsetData;
    private PlayerPoseOffsetData mJumpPoseOffsetData;

    //边的左侧延伸点
    public Vector3 leftPoint
    {
        get
        {
            // These end points use the live ColliderCenter, so they track the object every frame
            // even between refreshes.
            return ColliderCenter - width / 2 * mRightDirection;
        }
    }

    //边的右侧延伸点
    public Vector3 rightPoint
    {
        get
        {
            return ColliderCenter + width / 2 * mRightDirection;
        }
    }

    //边的碰撞体信息
    private Vector3 ColliderCenter
    {
        // World-space collider centre, recomputed on every access.
        get
        {return transform.TransformPoint(mCollider.center);}
    }

    //是否可以向左攀爬
    public bool canMoveLeft { get; private set; }

    //是否可以向右攀爬
    public bool canMoveRight { get; private set; }

    //是否可以向上攀爬
    public bool canMoveUp { get; private set; }

    //是否可以向下攀爬
    public bool canMoveDown { get; private set; }

    //是否可以向左转
    public bool canTurnLeft { get; private set; }

    //是否可以向右转
    public bool canTurnRight { get; private set; }

    //是否可以向左跳
    public bool canJumpLeft { get; private set; }

    //是否可以向右跳
    public bool canJumpRight { get; private set; }

    //是否可以向上跳
    public bool canJumpUp { get; private set; }

    //是否可以向下跳
    public bool canJumpDown { get; private set; }

    //是否可以向后跳
    public bool canJumpBack { get; private set; }

    //是否向内跳
    public bool inOrOut { get; private set; }

    //左方转折的角度
    public float moveLeftWeight { get; private set; }

    //右方转折的角度
    public float moveRightWeight { get; private set; }

    /// <summary>
    /// 静态的标记信息
    /// </summary>
    public bool IsStatic = true;

    /// <summary>
    /// 边的右方向
    /// </summary>
    private Vector3 mRightDirection
    {
        get
        {
            return transform.right;
        }
    }

    /// <summary>
    /// 边的上方向
    /// </summary>
    private Vector3 mUpDirection
    {
        get
        {
            return transform.up;
        }
    }

    /// <summary>
    /// mCollider must be fetched before RefreshVariables, which reads its size and centre; the pose
    /// data must be present before any check or point method runs.
    /// </summary>
    void Start() {
        mCollider = GetComponent<BoxCollider>();
        mCollider.isTrigger = true;

        //初始化位置设置
        lastPosition = transform.position;
        RefreshVariables();

        //是否可以被抓取攀爬的默认设置
        checkCatchBoundsRange = new Vector2(0.4f, 0.2f);                       //默认方向是左右相距0.4米，自身相距0.2米抓取范围

        //设置错误的变量
        canMoveUp = false;
        // canMoveUp and canMoveDown are set false here and nothing in this class sets them again.
        canMoveDown = false;

        //初始化边缘的姿势数据
        mClimbPoseOffsetData = PlayerPoseOffset.instance["Climb"];
        mJumpPoseOffsetData = PlayerPoseOffset.instance["Jump"];
    }

    void Update()
    {
        // This uses an exact vector comparison; after a move the geometry is rebuilt and the new
        // position stored, so each move triggers one rebuild.
        if (lastPosition != transform.position)
        {
            RefreshVariables();
            lastPosition = transform.position;
        }
    }

    //检查是否可以与指定点位交互
    public bool checkCanCatch(Vector3 playerPos)
    {
        //检查是否可以被跳跃抓取
        if (!checkCanCatchMeWithJumping(JumpFromDirection.Down, playerPos)) return false;

        //检查玩家是否处于边缘的边缘界面上
        float distance_other = mBackSurface.GetDistanceToPoint(playerPos);     //与背面的距离
        float distance_H = mUpSurface.GetDistanceToPoint(playerPos);           //与上面的距离
        // With outward normals, a positive distance means the player is in front of the back face
        // or above the top, so no catch is possible.
        if (distance_other > 0 || distance_H > 0) return false;                  //下面的判定如果是反方向也是可以的

        //检查玩家是否超越抓取范围
        bool checkHit = (-distance_H <= mJumpPoseOffsetData.toFeet && - distance_H >= mJumpPoseOffsetData.toHands);
        // Example: with jump toHands 1.5 and toFeet 2, a point 1.7 below the top and within toWall
        // behind the back face passes.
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
        // The order matters: checkTurn reads the move flags and checkJump reads both the move and
        // turn flags.
        checkMove(playerPos, maxMoveDist);
        checkTurn();
        checkJump();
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
        // Example: width 2, player 0.5 right of centre, climb toLeft 0.3 gives 1 + 0.5 - 0.3 = 1.2
        // available to the left.
        float moveLeftDist = width / 2 + localPos - mClimbPoseOffsetData.toLeft;                 //能向左前往的距离
        canMoveLeft = !(moveLeftDist <= 0.05f);                                             //向左能否移动
        // Clamped fraction of maxMoveDist: 1.2 available with maxMoveDist 0.6 gives 1.
        moveLeftWeight = Mathf.Clamp01(moveLeftDist / maxMoveDist);                                        //向左前往的最大距离

        //检查向右移动
        float moveRightDist = width / 2 - localPos - mClimbPoseOffsetData.toRight;               //能向右前往的距离
        canMoveRight = !(moveRightDist <= 0.05);                                            //向右能否移动
        // Right mirror: the same player with toRight 0.3 has 0.2 left, so the move is allowed with
        // weight 0.2 / maxMoveDist.
        moveRightWeight = Mathf.Clamp01(moveRightDist / maxMoveDist);                                        //向右前往的最大距离
    }

    /**
     * 检验向左或向右翻转
     */
    private void checkTurn()
    {
        //检查向左翻转
        canTurnLeft = (!canMoveLeft && leftTurnPart != null);                               //能否向左翻转
        if (canTurnLeft)                                                                   //能向左翻转的话
        {
            // Within 10 degrees between the neighbour's forward direction and RightDirection
            // decides inOrOut, negated for the left turn.
            inOrOut = !(Vector3.Angle(leftTurnPart.mForwardDirection, RightDirection) < 10f);
        }

        //检查向右翻转
        canTurnRight = (!canMoveRight && rightTurnPart != null);                            //能否向右翻转
        if (canTurnRight)                                                                   //能够向右翻转的话
        {
            // If both turns are possible, this assignment runs last and wins.
            inOrOut = Vector3.Angle(rightTurnPart.mForwardDirection, RightDirection) < 10f;
        }
    }

    /**
     * 检查跳跃的方向
     */
    private void checkJump()
    {
        //检查是否能向左跳
        if (!canMoveLeft && !canTurnLeft && leftChains.Length > 0)
        {
            // Offered only when walking and turning left are both unavailable and a left chain
            // exists; e.g. at the left end with no leftTurnPart and one chain, canJumpLeft becomes
            // true.
            canJumpLeft = true;
        }else
            {
                canJumpLeft = false;
            }

        //检查是否能向右跳
        if (!canMoveRight && !canTurnRight && rightChains.Length > 0)
        {
            canJumpRight = true;
        }else
            {
                canJumpRight = false;
            }

        //检查是否能向上跳
        if (!canMoveUp && !canBeOnTop && upChains.Length > 0)
        {
            // Besides needing up chains, the top must be off limits; canMoveUp stays false from
            // Start, so that part never blocks.
            canJumpUp = true;
        }else
            {
                canJumpUp = false;
            }

        //检查是否能向下跳
        if (!canMoveDown && downChains.Length > 0)
        {
            // Down jumps need only at least one down chain, since canMoveDown stays false.
            canJumpDown = true;
        }else
            {
                canJumpDown = false;
            }

        //检查是否能向后跳
        if (backwardChains.Length > 0)
        {
            // Backward jumps depend only on having at least one backward chain.
            canJumpBack = true;
        }else
            {
                canJumpBack = false;
            }
    }

    /*
     * 刷新变量
     */
    private void RefreshVariables()
    {
        //刷新各种尺寸变量
        Vector3 colliderSize = mCollider.size;
        Vector3 scaleSize = transform.lossyScale;
        width = colliderSize.x * scaleSize.x;
        heigth = colliderSize.y * scaleSize.y;
        thinkness = colliderSize.z * scaleSize.z;


        //刷新各个边界线的数据
        Vector3 center = ColliderCenter;
        // Each plane sits half a dimension from the current collider centre along its outward
        // normal, using the transform's directions at refresh time.
        mBackSurface = new Plane(mForwardDirection, center + mForwardDirection * thinkness / 2);
        mUpSurface = new Plane(mUpDirection, center + mUpDirection * heigth / 2);
        mRightSurface = new Plane(mRightDirection, center + mRightDirection * width / 2);
        mLeftSurface = new Plane(-mRightDirection, center - mRightDirection * width / 2);
    }

    /**
     * 获取抓取点
     * @param fromDirection 从哪个方向跳过来的
     * @param position 人的位置点
     */
    public override Vector3 getCatchPoint(JumpFromDirection fromDirection, Vector3 position)
    {
        // The approach direction is ignored; every jump lands at the clamped point along the edge
        // nearest the player.
        return getCatchPoint(position);
    }

    /// <summary>
    /// 返回接下来攀爬的物体
    /// </summary>
    /// <param name="toDirection"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    public override ClimbableObject getCatchClimbObject(JumpToDirection toDirection, Vector3 position)
    {
        switch (toDirection)
        {
            // Each case passes the side the target is reached from: jumping left meets the target
            // from its right, so JumpFromDirection.Right.
            case JumpToDirection.Left:
                return getCatchClimbObjectFromChains(JumpFromDirection.Right, leftChains, position);
            case JumpToDirection.Right:
                return getCatchClimbObjectFromChains(JumpFromDirection.Left, rightChains, position);
            case JumpToDirection.Up:
                return getCatchClimbObjectFromChains(JumpFromDirection.Down, upChains, position);
            case JumpToDirection.Down:
                return getCatchClimbObjectFromChains(JumpFromDirection.Up, downChains, position);
            case JumpToDirection.Backward:
                return getCatchClimbObjectFromChains(JumpFromDirection.Forward, backwardChains, position);
            default:
                return null;
        }
    }

    /**
     * 检查四周是否可以抓取
     */
    private ClimbableObject getCatchClimbObjectFromChains(JumpFromDirection fromDiretion, ClimbableObject[] chains, Vector3 playerPos)
    {
        int chainsLen = chains.Length;
        // With no chains, null is returned and the animator is left untouched.
        if (chains.Length == 0)
        {
            return null;
        }
        // Only the first entry's type is inspected: a ladder there is returned at once with
        // JumpType 1 and no reach test, a ClimbableCirrus likewise with JumpType 3, and later
        // entries are then ignored.
        if (chains[0] as ClimbableLadder!=null)
        {
            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat("JumpType", 1);//爬梯子
            return chains[0];
        }
        if (chains[0] as ClimbableCirrus!=null)
        {
            Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat("JumpType", 3);
            return chains[0];
        }
        // Side jumps take the chain whose catch point, for this approach side and player position,
        // lies nearest the player.
        if (fromDiretion == JumpFromDirection.Left|| fromDiretion == JumpFromDirection.Right)
        {
            // The starting best distance is 1000, so a catch point 1000 or more away is never
            // chosen; ties keep the earlier entry.
            float minDis = 1000f;
            ClimbableObject temp = null;
            for (int i = 0; i < chainsLen; i++)
            {
                float dis = 1000f;
                    dis =Vector3.Distance(chains[i].getCatchPoint(fromDiretion, playerPos),playerPos);
                if (dis < minDis)
                {
                    minDis = dis;
                    temp = chains[i];
                }
            }
            if (temp != null)
            {
                // JumpType 2 is written only when a nearest chain was found.
                Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat("JumpType", 2);//左右边缘跳转
                return temp;
            }
        }else
        {
            //遍历所有的chains，检验谁可以被跳跃抓取
            for (int i = 0; i < chainsLen; i++)
            {
                //检查是否有可以被跳跃抓取的对象
                if (chains[i].checkCanCatchMeWithJumping(fromDiretion, playerPos))
                {
                    //返回获取到的对象
                    Const.playerGlobalVariableAgent.PlayerAnimator.SetFloat("JumpType", 2);//左右边缘跳转
                    // Other directions return the first chain whose own catch test passes, after
                    // writing JumpType 2; if none passes, null is returned with the animator
                    // untouched.
                    return chains[i];
                }
            }
        }
       

        //没有则返回为null
        return null;
    }

    /// <summary>
    /// 检测是否可以通过跳跃抓取自己
    /// </summary>
    /// <param name="fromDiretion">从哪个方向跳跃过来</param>
    /// <param name="playerPos">玩家的位置</param>
    /// <returns>返回检查结果</returns>
    public override bool checkCanCatchMeWithJumping(JumpFromDirection fromDiretion, Vector3 playerPos)
    {
        //获取了playerPos在localSpace下的位置，然后计算是否在碰撞体的宽度范围边界内
        Vector3 localPointPos = mCollider.transform.InverseTransformPoint(playerPos);
        // transform.right in the collider's local space is about (1/lossyScale.x, 0, 0), so
        // width/2 times it equals the local half-extent size.x/2.
        Vector3 rightDirection = mCollider.transform.InverseTransformVector(mRightDirection);
        Vector3 toLeftEdge = mCollider.center - width / 2 * rightDirection;
        // Only local x is compared with the two ends; the approach direction is not used.
        Vector3 toRightEdge = mCollider.center + width / 2 * rightDirection;

        //返回操作结果
        return localPointPos.x >= toLeftEdge.x && localPointPos.x <= toRightEdge.x;
    }

    /// <summary>
    /// 获取边缘物体的类型
    /// </summary>
    /// <returns></returns>
    public override ClimbableObjectType getType()
    {
        return ClimbableObjectType.Edge;
    }

    /// <summary>
    /// 根据玩家当前的朝向位置，计算出左转转向时玩家角色的最终位置
    /// </summary>
    public Vector3 getLeftTurnPoint(Vector3 playerPos)
    {
        //计算人物在边界线上的点，然后根据偏移量计算点
        Vector3 projectPoint = MathHelper.ProjectPointOnPlane(playerPos, mBackSurface);
             projectPoint = MathHelper.ProjectPointOnPlane(projectPoint, mUpSurface);
             // The third projection, onto the left plane, moves the point to the left-end corner
             // of the edge.
             projectPoint = MathHelper.ProjectPointOnPlane(projectPoint, mLeftSurface);

        // Subtracting toLeft times minus right moves the body toLeft inward along plus right,
        // after the wall and hand offsets.
        Vector3 point = projectPoint - mClimbPoseOffsetData.toWall * mForwardDirection - mClimbPoseOffsetData.toHands * mUpDirection - mClimbPoseOffsetData.toLeft * (-mRightDirection);

        //返回最终的结果
        return point;
    }

    /// <summary>
    /// 根据玩家当前的朝向位置，计算出右转转向时玩家角色的最终位置
    /// </summary>
    public Vector3 getRightTurnPoint(Vector3 playerPos)
    {
        //计算人物在边界线上的点，然后根据偏移量计算点
        Vector3 projectPoint = MathHelper.ProjectPointOnPlane(playerPos, mBackSurface);
             projectPoint = MathHelper.ProjectPointOnPlane(projectPoint, mUpSurface);
             projectPoint = MathHelper.ProjectPointOnPlane(projectPoint, mRightSurface);

        // At the right-end corner the body is pulled inward along minus right by the climb toLeft
        // distance.
        Vector3 point = projectPoint - mClimbPoseOffsetData.toWall * mForwardDirection - mClimbPoseOffsetData.toHands * mUpDirection - mClimbPoseOffsetData.toLeft * mRightDirection;

        //返回最终的结果
        return point;
    }

    /// <summary>
    /// 根据玩家的位置，计算出可抓取点
    /// </summary>
    public Vector3 getCatchPoint(Vector3 playerPos)
    {
        //将该点转换到collider的localSpace下，确定是否位于collider的localSpace包围盒内部
        Vector3 localPointPos = mCollider.transform.InverseTransformPoint(playerPos);
        // The work is done in scaled local space, with local coordinates times lossyScale, so
        // distances along x are in world units while the axes stay aligned with the collider.
        localPointPos = new Vector3(localPointPos.x * transform.lossyScale.x, localPointPos.y * transform.lossyScale.y, localPointPos.z * transform.lossyScale.z);
        // InverseTransformDirection ignores scale, giving a unit local x axis, so the limits sit
        // (width/2 - climb toLeft) and (width/2 - toRight) from the scaled centre. Example: width
        // 2, centre 0, toLeft 0.3 puts the left limit at -0.7.
        Vector3 toLeftEdge = mCollider.center * transform.lossyScale.x - (width / 2 - mClimbPoseOffsetData.toLeft) * mCollider.transform.InverseTransformDirection(mRightDirection);
        Vector3 toRightEdge = mCollider.center * transform.lossyScale.x  + (width / 2 - mClimbPoseOffsetData.toRight) * mCollider.transform.InverseTransformDirection(mRightDirection);

        //检查是否超越左侧边界
        if (localPointPos.x < toLeftEdge.x)
        {
            // Only x is clamped, and y and z keep the player's values until the projection below.
            localPointPos = new Vector3(toLeftEdge.x, localPointPos.y, localPointPos.z);
        }

        //检查是否超越右侧边界
        if (localPointPos.x > toRightEdge.x)
        {
            localPointPos = new Vector3(toRightEdge.x, localPointPos.y, localPointPos.z);
        }

        //转换到worldSpace下并进行返回
        localPointPos= mCollider.transform.TransformPoint(new Vector3(localPointPos.x / transform.lossyScale.x, localPointPos.y / transform.lossyScale.y, localPointPos.z / transform.lossyScale.z));
        // After the scale is undone and the point returned to world space, the two projections
        // turn the clamped x into a point on the top-back edge line.
        Vector3 projectPoint = MathHelper.ProjectPointOnPlane(localPointPos, mBackSurface);
        projectPoint = MathHelper.ProjectPointOnPlane(projectPoint, mUpSurface);
        // The body hangs toWall away from the wall and toHands below that edge point.
        Vector3 point = projectPoint - mClimbPoseOffsetData.toWall * mForwardDirection - mClimbPoseOffsetData.toHands * mUpDirection;
        return point;
    }
}
