/*
 * Builds a ladder from a node count in edit mode as well as play mode, using the step sizes of the
 * ClimbableLadder on the same object. AutoLadder removes earlier extra pieces, places
 * LadderlastPiece at the top, stacks one prefab piece per node above seven and resizes the
 * BoxCollider to match. The two raycast helpers hide the ladder while casting straight down from
 * climbDownPos so it cannot hit itself. They report 0 or Vector3.zero when no solid ground is
 * found.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 动态生成梯子砖块
/// </summary>
[ExecuteInEditMode]
public class LadderControllerSystem : MonoBehaviour
{
    public Transform LadderlastPiece;
    public GameObject piecePrefab;
    public Transform climbDownPos;
    public Transform topBrick;
    public Transform downBrick;
    [Header("梯子与墙的距离（0.1<x<0.5）")]
    private const float distanceFromWallToLadder = 0.01f;
    [HideInInspector]
    public int nodeCount = 7;
    public LayerMask raycastLayer;

    private const int minNodeCount = 7;
    private const float DistanceFromClimbDownPosToLadder = 0.11f;
    private List<GameObject> pieceList = new List<GameObject>();
    private ClimbableLadder climbableLadder;
    private int count;
    private float ladderNodeWidth, ladderNodeHeight, ladderBorderLength;
    private float ladderPieceHeight;
    private float minLadderHeight;
    private BoxCollider boxCollider;
    private RaycastHit hit;

    private void OnEnable()
    {
        climbableLadder = GetComponent<ClimbableLadder>();
        ladderNodeWidth = climbableLadder.ladderNodeWidth;
        ladderNodeHeight = climbableLadder.ladderNodeHeight;
        ladderBorderLength = climbableLadder.ladderBorderLength;
        ladderPieceHeight = ladderBorderLength + ladderNodeHeight;
        // With the defaults a piece is 0.4 high and the seven-node minimum is 7 * 0.4 + 0.035 =
        // 2.835.
        minLadderHeight = ladderPieceHeight * 7 + ladderBorderLength;
        boxCollider = GetComponent<BoxCollider>();
    }

    public void initVariables()
    {
        // Repeats the OnEnable caching so it can be run on demand.
        climbableLadder = GetComponent<ClimbableLadder>();
        ladderNodeWidth = climbableLadder.ladderNodeWidth;
        ladderNodeHeight = climbableLadder.ladderNodeHeight;
        ladderBorderLength = climbableLadder.ladderBorderLength;
        ladderPieceHeight = ladderBorderLength + ladderNodeHeight;
        minLadderHeight = ladderPieceHeight * 7 + ladderBorderLength;
        boxCollider = GetComponent<BoxCollider>();
    }

    public void AutoLadder(int nodeCount)
    {
        ClearPiece();
        // Counts of seven or fewer are built as seven, with no extra pieces.
        if (nodeCount <= minNodeCount)
        {
            LastPiecePosition(minNodeCount);
            SetBoxCollider(minNodeCount);
        }
        else
        {
            LastPiecePosition(nodeCount);
            int addPieceCount = AddPieceCount(nodeCount);
            AddPiece(addPieceCount);
            SetBoxCollider(nodeCount);
        }
    }

    /// <summary>
	/// 追加的ピース数
	/// </summary>
	/// <param name="nodeCount">Node number.</param>
    private int AddPieceCount(int nodeCount)
    {
        return nodeCount - minNodeCount;
    }

    /// <summary>
    /// ピース追加。
    /// </summary>
    /// <param name="addPieceCount">ピース数</param>
    private void AddPiece(int addPieceCount)
    {
        GameObject obj = null;
        for (int i = 0; i < addPieceCount; ++i)
        {
            // Extra pieces start at the minimum height and rise one piece each along world up: for
            // 10 nodes, 3 pieces sit at 2.835, 3.235 and 3.635 above this transform.
            Vector3 initPos = this.transform.position + new Vector3(0, minLadderHeight, 0) + new Vector3(0, ladderPieceHeight, 0) * i;
            obj = GameObject.Instantiate(piecePrefab, initPos, this.transform.rotation * Quaternion.Euler(0, 0, 0), this.transform);
            pieceList.Add(obj);
        }
    }

    /// <summary>
    /// リスト内のピース全部を取り除く
    /// </summary>
    private void ClearPiece()
    {
        // The list is not serialized, so after a reload the pieces made earlier are found again
        // among the children by the name Instantiate gave them.
        if (pieceList.Count == 0)
        {
            foreach (Transform child in transform)
            {
                if (child.name == piecePrefab.name + "(Clone)")
                {
                    pieceList.Add(child.gameObject);
                }
            }
        }
        count = pieceList.Count;
        for (int j = 0; j < count; ++j)
        {
            // DestroyImmediate is used because this also runs in edit mode, where Destroy is not
            // allowed.
            DestroyImmediate(pieceList[j]);
        }
        pieceList.Clear();
    }

	///梯子位置の調整。
    private void LastPiecePosition(int nodeCount)
    {
        // 10 nodes put the top piece 10 * 0.4 + 0.035 = 4.035 above this transform.
        float posOffsetHeight = nodeCount * ladderPieceHeight + ladderBorderLength;
        LadderlastPiece.position = this.transform.position + new Vector3(0, posOffsetHeight, 0);
    }

    /// <summary>
    /// 当たり判定の調整
    /// </summary>
    /// <param name="nodeCount">ブロックカウント</param>
    private void SetBoxCollider(int nodeCount)
    {
        float posOffsetHeight = (nodeCount + 2) * ladderPieceHeight;
        // 10 nodes give a box 12 * 0.4 = 4.8 tall, centered at half that height. It is 0.77 wide
        // (the node width plus both borders), 0.2 deep and shifted 0.1 toward negative Z.
        boxCollider.center = new Vector3(0, posOffsetHeight / 2, -0.1f);
        float boxWidth = ladderNodeWidth + 2 * ladderBorderLength;
        float boxLength = posOffsetHeight;
        float boxHeight = 0.2f;
        boxCollider.size = new Vector3(boxWidth, boxLength, boxHeight);
    }

    /// <summary>
    /// 脚の位置から地面までの距離
    /// </summary>
    /// <returns></returns>
    public float DistanceClimbDownPosToGround()
    {
        //射線出す前梯子の当たり判定を無効にする
        SetLadderState(false);

        // Deactivating the whole GameObject also deactivates its children; every return path
        // reactivates it first, which runs OnEnable again. A hit on a trigger, or no hit in
        // raycastLayer, returns 0, the same as ground right at the feet.
        Vector3 rayPos = climbDownPos.position;
        if (Physics.Raycast(rayPos, -Vector3.up, out hit, Mathf.Infinity, (int)raycastLayer))
        {
            if (hit.collider != null && !hit.collider.isTrigger)
            {
                //梯子の当たり判定を有効にする
                SetLadderState(true);
                return hit.distance;
            }
            else
            {
                //梯子の当たり判定を有効にする
                SetLadderState(true);
                return 0f;
            }
        }
        else
        {
            //梯子の当たり判定を有効にする
            SetLadderState(true);
            return 0f;
        }
    }

    /// <summary>
    /// 射線のヒットポイント
    /// </summary>
    /// <returns></returns>
    public Vector3 HitPoint()
    {
        //射線出す前梯子の当たり判定を無効にする
        SetLadderState(false);

        // Same cast as DistanceClimbDownPosToGround; Vector3.zero stands for no solid hit.
        Vector3 rayPos = climbDownPos.position;
        if (Physics.Raycast(rayPos, -Vector3.up, out hit, Mathf.Infinity, (int)raycastLayer))
        {
            if (hit.collider != null && !hit.collider.isTrigger)
            {
                //梯子の当たり判定を有効にする
                SetLadderState(true);
                return hit.point;
            }
            else
            {
                //梯子の当たり判定を有効にする
                SetLadderState(true);
                return Vector3.zero;
            }
        }
        else
        {
            //梯子の当たり判定を有効にする
            SetLadderState(true);
            return Vector3.zero;
        }
    }

    public void SetLadderState(bool state)
    {
        // Toggles the whole GameObject, not just its collider.
        this.transform.gameObject.SetActive(state);
    }

    public void SetBrickState(Transform gameobject, bool state)
    {
        // Toggles the GameObject of whichever transform is passed.
        gameobject.gameObject.SetActive(state);
    }
}
