/*
 * Rattan climbable that only reports whether the player may move along it; the jump-related
 * overrides throw NotSupportedException. checkLimit compares the player's height with the
 * collider's base and top, using the "Rattan" hand and foot offsets read in Start.
 */
using UnityEngine; 

public class ClimbableRattan : ClimbableObject {

    CapsuleCollider mCollider;
    public bool canMoveUp {
        get;
        private set;
    }

    public bool canMoveDown {
        get;
        private set;
    }

    PlayerPoseOffsetData mRattanPoseOffsetData;
    float mHeight;

    void Start() {
        mCollider = GetComponent<CapsuleCollider>();
        mHeight = mCollider.height;
        mRattanPoseOffsetData = PlayerPoseOffset.instance["Rattan"];
    }

    public void checkLimit(Vector3 playerPos) {
        checkMove(playerPos);
    }

    void checkMove(Vector3 playerPos) {
        // Uses the unscaled capsule height: base 0, height 5, toHands 1.8 and a player at 3.5
        // leave 1.5, so canMoveUp is false.
        canMoveUp = transform.position.y + mHeight - playerPos.y > mRattanPoseOffsetData.toHands;
        canMoveDown = playerPos.y - transform.position.y > mRattanPoseOffsetData.toFeet;
    }

    public override bool checkCanCatchMeWithJumping(JumpFromDirection fromDirection, Vector3 playerPos) {
        throw new System.NotSupportedException();
    }

    public override ClimbableObject getCatchClimbObject(JumpToDirection toDirection, Vector3 position) {
        throw new System.NotSupportedException();
    }

    public override Vector3 getCatchPoint(JumpFromDirection fromDirection, Vector3 position) {
        throw new System.NotSupportedException();
    }

    public override ClimbableObjectType getType() {
        return ClimbableObjectType.Rattan;
    }
}
