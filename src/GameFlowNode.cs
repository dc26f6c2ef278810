/*
 * A node in a GameFlow graph. While autoActivate is on, each FixedUpdate tries to activate the
 * node. Activation needs an activated predecessor (unless needValidPrevNode is off) and a passing
 * LogicConditionSet (when useConditionSet is on). On success the node becomes the flow's current
 * node, which deactivates the previous current node.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameFlowNode : MonoBehaviour {
    /// <summary>
    /// GameFlow compares these values with &gt;=, so their order decides which trackers a node
    /// fills.
    /// </summary>
    public enum Importance {
        Atomic = 0,
        Gameplay = 5,
        Progress = 15,
        Part = 25,
        Level = 30
    }
    
    public bool activated = false;
    public bool autoActivate = true;

    public Importance importance = Importance.Progress;

    public GameFlow flow;
    public List<GameFlowNode> nextNodes = new List<GameFlowNode>();

    [HideInInspector]
    public List<GameFlowNode> prevNodes = new List<GameFlowNode>();
    public bool needValidPrevNode = true;

    public bool useConditionSet = true;
    private LogicConditionSet conditionSet;

    public LogicEvent OnActivate;
    public LogicEvent OnRevert;

    /// <summary>
    /// Assigned by GameFlow's traversal; 0 means the node has not been reached.
    /// </summary>
    public int depth = 0;

	void Start () {
        if (useConditionSet) {
            conditionSet = GetComponent<LogicConditionSet>();
        }
    }

    /// <summary>
    /// Runs every FixedUpdate while its checks pass, and each success calls setCurrNode again;
    /// setCurrNode leaves the node activated when it is already current.
    /// </summary>
    public bool tryActivate() {
        var prevNode = flow.getValidPrevNode(this);
        var hasValidPrevNode = prevNode != null;

        bool validNode = needValidPrevNode ? hasValidPrevNode : true;

        if (!validNode) {
            return false;
        }

        if (useConditionSet) {
            // Uses the LogicConditionSet fetched in Start, which passes only when all of its
            // conditions hold.
            validNode = conditionSet.evaluate();
            if (!validNode) {
                return false;
            }
        }

        activated = validNode;
        flow.setCurrNode(this);

        return activated;
    }

    public void deactivate() {
        activated = false;
    }

	void FixedUpdate () {
        if (autoActivate) {
            tryActivate();
        }
	}

    void Update () {
		
	}
}
