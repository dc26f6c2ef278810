/*
 * Draws a scan line from this object toward an end point and tints its far end from the parent
 * behavior tree's shared variables. Start looks up IsTargetVisible, FltWarningLevel and
 * GOPlayerHead. Each setEndPoint call sets both line positions, recolours the line only when
 * visibility or the zero/non-zero warning state changes, and snaps the end to the player's head
 * while the target is visible. setEndPoint must not run before Start has filled these references.
 */
using BehaviorDesigner.Runtime;
using UnityEngine;

public class Scanline : MonoBehaviour {
    LineRenderer lineRenderer;
    public Color invisibleColor;
    public Color visibleColor;

    private Behavior behaviourTree;
    private SharedBool sharedIsTargetVisible;
    private SharedFloat sharedFltWarningLevel;
    private SharedGameObject sharedGOPlayerHead;
    bool isTargetVisible = false;
    bool isWaringNotZero = false;

    private const string strIsTargetVisible = "IsTargetVisible";
    private const string strFltWarningLevel = "FltWarningLevel";
    private const string strGOPlayerHead = "GOPlayerHead";

    private void OnEnable() {
        // OnEnable runs before Start, so the renderer is fetched lazily here as well.
        if(lineRenderer == null) {
            lineRenderer = GetComponent<LineRenderer>();
        }
        lineRenderer.enabled = true;
    }

    private void OnDisable() {
        lineRenderer.enabled = false;
    }

    void Start () {
        behaviourTree = GetComponentInParent<Behavior>();
        sharedIsTargetVisible = behaviourTree.GetVariable(strIsTargetVisible) as SharedBool;
        sharedFltWarningLevel = behaviourTree.GetVariable(strFltWarningLevel) as SharedFloat;
        sharedGOPlayerHead = behaviourTree.GetVariable(strGOPlayerHead) as SharedGameObject;
    }

    public void setEndPoint (Vector3 endPoint) {
        lineRenderer.SetPosition(0, transform.position);
        lineRenderer.SetPosition(1, endPoint);

        // The second test is true exactly when the zero/non-zero state of the warning level has
        // flipped. For example, if the cached flag is true and the level drops to 0, both sides
        // are true and the colour is updated.
        if(sharedIsTargetVisible.Value != isTargetVisible || (sharedFltWarningLevel.Value == 0) == isWaringNotZero) {
            isTargetVisible = sharedIsTargetVisible.Value;
            isWaringNotZero = (sharedFltWarningLevel.Value != 0);

            // invisibleColor is used only when the target is unseen and the warning level is zero;
            // anything else gives visibleColor.
            lineRenderer.endColor = (!isTargetVisible && !isWaringNotZero) ? 
                invisibleColor : visibleColor;
        }
        if(isTargetVisible) {
            // This overrides the passed end point, so a visible target always pulls the line to
            // the player's head.
            lineRenderer.SetPosition(1, sharedGOPlayerHead.Value.transform.position);
        }
    }
}
