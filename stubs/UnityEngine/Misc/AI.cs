// Stand-in for UnityEngine.AI: NavMeshAgent holds its settings and, when given a destination, moves straight toward it
// at its speed each frame; NavMesh queries answer from the straight line.
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance, LowQualityObstacleAvoidance, MedQualityObstacleAvoidance, GoodQualityObstacleAvoidance, HighQualityObstacleAvoidance }

    public sealed class NavMeshPath
    {
        internal Vector3[] points = new Vector3[0];
        public Vector3[] corners => (Vector3[])points.Clone();
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public void ClearCorners() { points = new Vector3[0]; status = NavMeshPathStatus.PathInvalid; }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        { hit = new NavMeshHit { position = sourcePosition, hit = true, mask = areaMask }; return true; }
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        { path.points = new[] { sourcePosition, targetPosition }; path.status = NavMeshPathStatus.PathComplete; return true; }
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        { hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(sourcePosition, targetPosition) }; return false; }
        public static int GetAreaFromName(string areaName) => 0;
    }

    public sealed class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> agents = new List<NavMeshAgent>();
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            Engine.LateSystems += () => { foreach (var a in agents.ToArray()) a.Move(); };
            Engine.ResetSystems += () => agents.Clear();
        }

        Vector3 target;
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120;
        public float acceleration { get; set; } = 8;
        public float stoppingDistance { get; set; }
        public bool autoBraking { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        public float baseOffset { get; set; }
        public int areaMask { get; set; } = -1;
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; }
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public bool isOnNavMesh => isActiveAndEnabled;
        public bool isOnOffMeshLink => false;
        public Vector3 velocity { get; set; }
        public Vector3 desiredVelocity => hasPath && !isStopped ? (target - transform.position).normalized * speed : Vector3.zero;
        public Vector3 nextPosition { get => transform.position; set => transform.position = value; }
        public Vector3 steeringTarget => target;
        public Vector3 destination { get => target; set => SetDestination(value); }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, target) : 0;
        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
        public NavMeshPath path { get { var p = new NavMeshPath(); if (hasPath) NavMesh.CalculatePath(transform.position, target, areaMask, p); return p; } set { } }
        public bool SetDestination(Vector3 target)
        {
            this.target = target; hasPath = true;
            if (!agents.Contains(this)) agents.Add(this);
            return true;
        }
        public bool SetPath(NavMeshPath path) { if (path.points.Length > 0) SetDestination(path.points[path.points.Length - 1]); return true; }
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) => NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path);
        public void ResetPath() { hasPath = false; velocity = Vector3.zero; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; return true; }
        public void Move(Vector3 offset) => transform.position += offset;
        [System.Obsolete] public void Stop() => isStopped = true;
        [System.Obsolete] public void Resume() => isStopped = false;

        void Move()
        {
            if (this == null) { agents.Remove(this); return; }
            if (!hasPath || isStopped || !isActiveAndEnabled) { velocity = Vector3.zero; return; }
            var pos = transform.position;
            var to = target - pos;
            float dist = to.magnitude;
            if (dist <= Mathf.Max(stoppingDistance, 1e-4f)) { velocity = Vector3.zero; return; }
            var step = Mathf.Min(speed * Time.deltaTime, dist - stoppingDistance);
            velocity = to / dist * speed;
            if (updatePosition) transform.position = pos + to / dist * step;
            if (updateRotation && new Vector3(to.x, 0, to.z).sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
        }
    }
}
