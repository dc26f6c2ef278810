// Stand-in for the A* Pathfinding Project: plain geometry stands in for the graph (one walkable area, straight-line
// paths, a flee path pointing away from the threat); AIPath and RichAI move toward their target each frame.
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

public class AstarPath : MonoBehaviour
{
    public static AstarPath active;
    static readonly List<Path> queue = new List<Path>();
    internal readonly MeshNode walkableArea = new MeshNode { Area = 1, Walkable = true };
    internal readonly List<GraphUpdateObject> graphUpdates = new List<GraphUpdateObject>();

    void Awake() => active = this;
    void OnDestroy() { if (active == this) active = null; }

    public NNInfo GetNearest(Vector3 position) => GetNearest(position, null);

    public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
    {
        var node = walkableArea;
        if (constraint != null && !constraint.Suitable(node)) return new NNInfo(null, position);
        // For every position this stub returns its one walkable node, and the point comes back
        // unchanged because ClosestPointOnNode returns its argument. The real GetNearest searches
        // the graphs for the nearest node and clamps the point onto that node.
        return new NNInfo(node, node.ClosestPointOnNode(position));
    }

    /// <summary>
    /// In this stub a graph update is only recorded and changes no node. The real UpdateGraphs
    /// queues the update and applies it to the graphs.
    /// </summary>
    public void UpdateGraphs(GraphUpdateObject ob) => graphUpdates.Add(ob);

    public static void StartPath(Path path, bool pushToFront = false)
    {
        if (active == null) { Debug.LogError("There is no AstarPath object in the scene or it has not been initialized yet"); return; }
        if (pushToFront) queue.Insert(0, path); else queue.Add(path);
    }

    [System.Runtime.CompilerServices.ModuleInitializer]
    internal static void Init()
    {
        Engine.LateSystems += () =>
        {
            var paths = queue.ToArray();
            queue.Clear();
            foreach (var p in paths)
            {
                if (active == null) break;
                p.Calculate(active);
                p.callback?.Invoke(p);
            }
        };
        Engine.ResetSystems += () => { queue.Clear(); active = null; };
    }
}

/// <summary>
/// This stub's Seeker is empty. In the real library, Seeker is the component that starts path
/// requests and runs path modifiers on the results.
/// </summary>
public class Seeker : MonoBehaviour { }

[RequireComponent(typeof(Seeker))]
public class AIPath : MonoBehaviour
{
    public float repathRate = 0.5f;
    public Transform target;
    public bool canSearch = true, canMove = true;
    public float speed = 3, turningSpeed = 5, slowdownDistance = 0.6f, endReachedDistance = 0.2f;
    protected Transform tr;
    protected Seeker seeker;
    protected bool targetReached;
    protected float lastRepath = -9999;
    protected Vector3? pathEnd;

    public bool TargetReached => targetReached;

    protected virtual void Awake() { tr = transform; seeker = GetComponent<Seeker>(); }
    protected virtual void Start() { }
    protected virtual void OnEnable() { lastRepath = -9999; pathEnd = null; }

    /// <summary>
    /// In this stub a search takes the target's current position as the end point at once, with no
    /// path request. The real AIPath asks its Seeker for a path and follows that path's waypoints.
    /// </summary>
    public virtual void SearchPath()
    {
        lastRepath = Time.time;
        if (target == null) { pathEnd = null; return; }
        pathEnd = target.position;
        targetReached = false;
    }

    public virtual void OnTargetReached() { }

    protected virtual void Update()
    {
        if (canSearch && Time.time - lastRepath >= repathRate) SearchPath();
        if (!canMove || pathEnd == null) return;
        Vector3 dir = pathEnd.Value - tr.position;
        dir.y = 0;
        float dist = dir.magnitude;
        if (dist <= endReachedDistance)
        {
            if (!targetReached) { targetReached = true; OnTargetReached(); }
            return;
        }
        var look = Quaternion.Slerp(tr.rotation, Quaternion.LookRotation(dir), turningSpeed * Time.deltaTime).eulerAngles;
        tr.rotation = Quaternion.Euler(0, look.y, 0);
        float sp = speed * Mathf.Clamp01(dist / slowdownDistance);
        if (Time.deltaTime > 0) sp = Mathf.Clamp(sp, 0, dist / (Time.deltaTime * 2));
        tr.Translate(dir / dist * sp * Time.deltaTime, Space.World);
    }
}

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    public abstract class GraphNode
    {
        public uint Area { get; set; }
        public bool Walkable { get; set; } = true;
        public uint Tag { get; set; }
    }

    public class MeshNode : GraphNode
    {
        public Vector3 ClosestPointOnNode(Vector3 p) => p;
    }

    public struct NNInfo
    {
        public GraphNode node;
        public Vector3 position;
        public NNInfo(GraphNode node, Vector3 position) { this.node = node; this.position = position; }
    }

    public class NNConstraint
    {
        public bool constrainArea, constrainWalkability = true, walkable = true;
        public int area = -1;
        public static NNConstraint Default => new NNConstraint();
        public static NNConstraint None => new NNConstraint { constrainWalkability = false };
        public virtual bool Suitable(GraphNode node)
            => (!constrainWalkability || node.Walkable == walkable) && (!constrainArea || area < 0 || node.Area == area);
    }

    public static class PathUtilities
    {
        public static bool IsPathPossible(GraphNode n1, GraphNode n2) => n1 != null && n2 != null && n1.Walkable && n2.Walkable && n1.Area == n2.Area;
    }

    public abstract class Path
    {
        public bool error;
        public string errorLog = "";
        public List<Vector3> vectorPath = new List<Vector3>();
        public OnPathDelegate callback;
        internal abstract void Calculate(AstarPath astar);
        protected void Fail(string message) { error = true; errorLog = message; }
    }

    public class FleePath : Path
    {
        public Vector3 startPoint, avoid;
        public int searchLength;
        public float aimStrength;
        public int spread = 5000;

        public static FleePath Construct(Vector3 start, Vector3 avoid, int searchLength, OnPathDelegate callback = null)
            => new FleePath { startPoint = start, avoid = avoid, searchLength = searchLength, callback = callback };

        internal override void Calculate(AstarPath astar)
        {
            var start = astar.GetNearest(startPoint, NNConstraint.Default);
            if (start.node == null) { Fail("Could not find a walkable node close to the start point"); return; }
            Vector3 away = startPoint - avoid;
            away.y = 0;
            if (away == Vector3.zero) { Fail("The point to flee from is the start point"); return; }
            // Costs count 1000 per world unit, so the search length reaches that many thousandths of a unit away.
            var end = astar.GetNearest(start.position + away.normalized * (searchLength / 1000f), NNConstraint.Default);
            if (end.node == null) { Fail("No walkable node away from the threat"); return; }
            // The result is a straight two-point line pointing away from the threat. The real
            // FleePath searches the graph for a route instead.
            vectorPath = new List<Vector3> { start.position, end.position };
        }
    }

    public class GraphUpdateObject
    {
        public Bounds bounds;
        public bool modifyWalkability, setWalkability, updatePhysics = true, resetPenaltyOnPhysics = true, updateErosion = true, modifyTag;
        public int setTag;
        public GraphUpdateObject(Bounds b) { bounds = b; }
    }

    public class GraphUpdateScene : MonoBehaviour
    {
        public bool modifyWalkability, setWalkability, updatePhysics, resetPenaltyOnPhysics = true, updateErosion = true, modifyTag;
        public int setTag;

        public void Apply()
        {
            if (AstarPath.active == null) { Debug.LogError("There is no AstarPath object in the scene"); return; }
            AstarPath.active.UpdateGraphs(new GraphUpdateObject(new Bounds(transform.position, Vector3.zero))
            {
                modifyWalkability = modifyWalkability, setWalkability = setWalkability, updatePhysics = updatePhysics,
                resetPenaltyOnPhysics = resetPenaltyOnPhysics, updateErosion = updateErosion, modifyTag = modifyTag, setTag = setTag
            });
        }
    }

    public class RichAI : MonoBehaviour
    {
        public Transform target;
        public bool repeatedlySearchPaths;
        public float repathRate = 0.5f, maxSpeed = 1, acceleration = 5, rotationSpeed = 360, endReachedDistance = 0.01f;
        protected Vector3? destination;
        protected Vector3 velocity;
        protected bool targetReached;
        float lastRepath = -9999;

        public Vector3 Velocity => velocity;
        public bool TargetReached => targetReached;

        protected virtual void OnEnable() { lastRepath = -9999; destination = null; }

        public virtual void UpdatePath()
        {
            lastRepath = Time.time;
            if (target == null) return;
            var astar = AstarPath.active;
            destination = astar != null ? astar.GetNearest(target.position, NNConstraint.Default).position : target.position;
            targetReached = false;
        }

        protected virtual void OnTargetReached() { }

        protected virtual void Update()
        {
            if (destination == null || (repeatedlySearchPaths && Time.time - lastRepath >= repathRate)) UpdatePath();
            if (destination == null) return;
            Vector3 dir = destination.Value - transform.position;
            dir.y = 0;
            float dist = dir.magnitude;
            if (dist <= endReachedDistance)
            {
                velocity = Vector3.zero;
                if (!targetReached) { targetReached = true; OnTargetReached(); }
                return;
            }
            float sp = Mathf.Min(velocity.magnitude + acceleration * Time.deltaTime, maxSpeed);
            if (Time.deltaTime > 0) sp = Mathf.Min(sp, dist / Time.deltaTime);
            velocity = dir / dist * sp;
            transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(dir), rotationSpeed * Time.deltaTime);
            transform.position += velocity * Time.deltaTime;
        }
    }

    public class RichAIAgent : RichAI
    {
        public Vector3 NextWaypoint => destination ?? transform.position;
        public float DistanceToNextWaypoint { get { var d = NextWaypoint - transform.position; d.y = 0; return d.magnitude; } }
    }
}
