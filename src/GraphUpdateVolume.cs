/*
 * Drives a GraphUpdateScene on the same object to change A* graph tags or walkability inside this
 * volume, or to rerun physics checks. Each public call first resets the scene's flags through
 * prepareGUS, then sets the one change it needs and applies it. The volume is drawn in the editor
 * as a wire box plus a faint box the size of the collider.
 */
using UnityEngine;

using Pathfinding;

public class GraphUpdateVolume : MonoBehaviour {
    private GraphUpdateScene gus;
    private GraphUpdateObject guo;
    private Bounds bounds;

    private static Color gizmoColor = new Color(0.9372549f, 0.72156864f, 0.0f);
    private static Color gizmoColor2 = new Color(0.9372549f, 0.72156864f, 0.0f, 0.1f);

    private void Start() {
    }

    /// <summary>
    /// Adds the component on first use. Walkability and physics flags are cleared on every call, so
    /// one request's settings do not carry into the next.
    /// </summary>
    private void prepareGUS() {
        gus = GetComponent<GraphUpdateScene>();
        if (gus == null) {
            gus = gameObject.AddComponent<GraphUpdateScene>();
        }

        gus.modifyWalkability = false;
        gus.setWalkability = false;
        gus.updatePhysics = false;
        gus.updateErosion = true;
        gus.resetPenaltyOnPhysics = false;
    }

    private void updateGUS() {
        gus.Apply();
    }

    public void setTag(int tag) {
        // Valid tags run from 0 to 31.
        if(tag > 31) {
            Debug.LogError("tag > 31");
            return;
        }

        prepareGUS();

        // modifyTag is not cleared in prepareGUS. Once set, later Apply calls from the other
        // methods also reapply the last tag.
        gus.modifyTag = true;
        gus.setTag = tag;

        updateGUS();
    }

    public void setWalkability(bool walkable) {
        prepareGUS();

        gus.modifyWalkability = true;
        gus.setWalkability = walkable;

        updateGUS();
    }

    public void testWalkability() {
        prepareGUS();

        // Turning on updatePhysics makes Apply recheck walkability against colliders instead of
        // forcing a value.
        gus.updatePhysics = true;

        updateGUS();

    }

    public void OnDrawGizmos() { //실제로 확인할 때는 OnDrawGizmos 를 사용해주어야 합니다.
        Gizmos.color = gizmoColor; // 기즈모 색상입니다.
        // This requires a Collider on the object. The box is centred on the transform rather than
        // on the collider's bounds centre.
        Gizmos.DrawWireCube(transform.position, gameObject.GetComponent<Collider>().bounds.size);

        Gizmos.color = gizmoColor2; // 기즈모 색상입니다.
        Gizmos.DrawCube(transform.position, gameObject.GetComponent<Collider>().bounds.size);
    }
}
