/*
 * Builds a graph of GameFlowNodes reachable from entryNode and tracks the current node at five
 * importance levels. establish first clears the graph built from the previous entry node, then
 * walks depth-first from the entry. The walk gives each newly reached node a depth one greater
 * than its parent's and records every parent in the child's prevNodes. Nodes that belong to a
 * different GameFlow are neither expanded nor listed. Nodes call setCurrNode when they activate,
 * and revertToNode replays the events of a tracked node.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameFlow : MonoBehaviour
{
    public GameFlowNode entryNode;
    private GameFlowNode lastEntryNode;

    private GameFlowNode currNode;
    private GameFlowNode currGameplayNode;
    private GameFlowNode currProgressNode;
    private GameFlowNode currPartNode;
    private GameFlowNode currLevelNode;

    void Start()
    {
        establish();
    }

    public void establish() {
        breakNodeNetwork();

        if (entryNode == null) {
            Debug.LogError("No entry node specified.");
        }

        // Depth 1 for the entry node keeps 0 free to mean "not yet visited" during the walk.
        entryNode.depth = 1;
        traverseNodeNetwork(entryNode);
        lastEntryNode = entryNode;

        setCurrNode(entryNode);
    }

    /// <summary>
    /// Every edge adds the parent to the child's prevNodes, but only unvisited children are
    /// recursed into, so cycles end. Depth follows first DFS arrival, not the shortest path: with
    /// A(1).nextNodes=[B,C] and B→C, C gets depth 3 through B, and the later A→C edge only adds A
    /// to C.prevNodes.
    /// </summary>
    private void traverseNodeNetwork(GameFlowNode node) {
        if (node.flow != this) {
            return;
        }

        foreach (var nextNode in node.nextNodes) {
            nextNode.prevNodes.Add(node);
            if (nextNode.depth == 0) {
                nextNode.depth = node.depth + 1;
                traverseNodeNetwork(nextNode);
            }
        }
    }

    /// <summary>
    /// Undoes a traversal by zeroing depth and clearing prevNodes on the old entry node's
    /// descendants.
    /// </summary>
    private void breakNodeNetwork() {
        if (lastEntryNode == null) {
            return;
        }

        foreach (var node in getDescendantNodes(lastEntryNode)) {
            node.prevNodes.Clear();
            node.depth = 0;
        }
    }

    public List<GameFlowNode> getAllNodes() {
        return getDescendantNodes(entryNode);
    }

    /// <summary>
    /// Follows only edges that lead to a strictly deeper node, so back edges and cycles are
    /// skipped. The starting node is not included, and a node reachable along two deeper paths
    /// appears more than once: with A1→B2→C3 and A1→C3, C is listed twice.
    /// </summary>
    public List<GameFlowNode> getDescendantNodes(GameFlowNode node) {
        var result = new List<GameFlowNode>();
        
        if (node.flow != this) {
            return result;
        }

        foreach (var nextNode in node.nextNodes) {
            if (node.depth < nextNode.depth) {
                result.Add(nextNode);
                result.AddRange(getDescendantNodes(nextNode));
            }
        }
        return result;
    }

    /// <summary>
    /// Returns the first activated predecessor in prevNodes order, or null if none is activated.
    /// </summary>
    public GameFlowNode getValidPrevNode(GameFlowNode node) {
        foreach (var prevNode in node.prevNodes) {
            if (prevNode.activated) {
                return prevNode;
            }
        }

        return null;
    }

    /// <summary>
    /// With no argument, returns the atomic (latest) node.
    /// </summary>
    public GameFlowNode getCurrNode(GameFlowNode.Importance importance = GameFlowNode.Importance.Atomic) {
        switch (importance) {
            case GameFlowNode.Importance.Atomic:   return currNode;
            case GameFlowNode.Importance.Gameplay: return currGameplayNode;
            case GameFlowNode.Importance.Progress: return currProgressNode;
            case GameFlowNode.Importance.Part:     return currPartNode;
            case GameFlowNode.Importance.Level:    return currLevelNode;
            default:                               return currNode;
        }
    }

    /// <summary>
    /// The previous atomic node, unless it is the node set, is deactivated first. The new node then fills every tracker whose
    /// level it meets; a Part node (25) becomes current Atomic, Gameplay, Progress and Part, but
    /// not Level (30).
    /// </summary>
    public void setCurrNode(GameFlowNode node) {
        if (currNode != null && currNode != node) {
            currNode.deactivate();
        }

        currNode = node;

        if (node.importance >= GameFlowNode.Importance.Gameplay) {
            currGameplayNode = node;
        }

        if (node.importance >= GameFlowNode.Importance.Progress) {
            currProgressNode = node;
        }

        if (node.importance >= GameFlowNode.Importance.Part) {
            currPartNode = node;
        }

        if (node.importance >= GameFlowNode.Importance.Level) {
            currLevelNode = node;
        }
    }

    /// <summary>
    /// For Gameplay or higher, the tracked node's OnRevert fires before its OnActivate; for Atomic
    /// only OnActivate fires. For example, Part reverts currPartNode and then reactivates it.
    /// </summary>
    public void revertToNode(GameFlowNode.Importance importance) {
        var node = getCurrNode(importance);

        if (importance >= GameFlowNode.Importance.Level) {
        }

        if (importance >= GameFlowNode.Importance.Part) {
        }

        if (importance >= GameFlowNode.Importance.Progress) {
        }

        if (importance >= GameFlowNode.Importance.Gameplay) {
            node.OnRevert.Invoke();
        }

        node.OnActivate.Invoke ();
    }

    void Update()
    {

    }
}
