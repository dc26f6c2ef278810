// Stand-in for Simple Waypoint System (SWS): a path of child waypoints, and a mover that runs its transform along the
// waypoints at a speed or over a time through a DOTween tweener, invoking each waypoint's event as it passes it.
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace SWS
{
    public enum TimeValue { time, speed }

    public class PathManager : MonoBehaviour
    {
        public Transform[] waypoints = new Transform[0];

        internal Transform[] Waypoints
        {
            get
            {
                if (waypoints == null || waypoints.Length == 0)
                {
                    waypoints = new Transform[transform.childCount];
                    for (int i = 0; i < waypoints.Length; i++) waypoints[i] = transform.GetChild(i);
                }
                return waypoints;
            }
        }

        public virtual Vector3[] GetPathPoints(bool local = false)
        {
            var waypoints = Waypoints;
            var points = new Vector3[waypoints.Length];
            for (int i = 0; i < points.Length; i++) points[i] = local ? waypoints[i].localPosition : waypoints[i].position;
            return points;
        }
    }

    public class splineMove : MonoBehaviour
    {
        public enum LoopType { none, loop, pingPong }

        public PathManager pathContainer;
        public bool onStart;
        public bool moveToPath;
        public bool reverse;
        public int startPoint;
        [HideInInspector] public int currentPoint;
        public bool local;
        public float sizeToAdd;
        public TimeValue timeValue = TimeValue.speed;
        public float speed = 5;
        public LoopType loopType = LoopType.none;
        public List<UnityEvent> events = new List<UnityEvent>();
        [HideInInspector] public Vector3[] waypoints;
        [HideInInspector] public Tweener tween;

        void Start() { if (onStart) StartMove(); }

        public void StartMove()
        {
            if (pathContainer == null) { Debug.LogWarning(name + " has no path! Please set Path Container."); return; }
            waypoints = pathContainer.GetPathPoints(local);
            if (waypoints.Length == 0) return;
            for (int i = 0; i < waypoints.Length; i++) waypoints[i].y += sizeToAdd;
            while (events.Count < waypoints.Length) events.Add(new UnityEvent());
            startPoint = Mathf.Clamp(startPoint, 0, waypoints.Length - 1);
            Stop();
            CreateTween();
        }

        void CreateTween()
        {
            var points = new List<Vector3>();
            if (moveToPath) points.Add(Position);
            else Position = waypoints[startPoint];
            int first = startPoint;
            if (reverse) for (int i = first; i >= 0; i--) points.Add(waypoints[i]);
            else for (int i = first; i < waypoints.Length; i++) points.Add(waypoints[i]);
            int offset = moveToPath ? 1 : 0;
            var cumulative = new float[points.Count];
            for (int i = 1; i < points.Count; i++) cumulative[i] = cumulative[i - 1] + Vector3.Distance(points[i - 1], points[i]);
            float total = cumulative[points.Count - 1];
            float duration = timeValue == TimeValue.time ? speed : (speed > 0 ? total / speed : 0);
            int passed = -1;
            // Here the transform always moves in straight lines from point to point, at a pace set
            // by the distance covered, while SWS's splineMove can also follow a curved path
            // through the waypoints.
            tween = new Tweener(duration, p =>
            {
                float d = total * p;
                int seg = 0;
                while (seg < points.Count - 2 && cumulative[seg + 1] < d) seg++;
                float len = points.Count > 1 ? cumulative[seg + 1] - cumulative[seg] : 0;
                Position = points.Count > 1 ? Vector3.Lerp(points[seg], points[seg + 1], len > 0 ? (d - cumulative[seg]) / len : 1) : points[0];
                for (int i = passed + 1; i < points.Count && (cumulative[i] <= d || (p >= 1 && i == points.Count - 1)); i++)
                {
                    passed = i;
                    if (i >= offset) OnWaypointChange(i - offset);
                }
            });
            tween.onComplete = ReachedEnd;
        }

        Vector3 Position
        {
            get => local ? transform.localPosition : transform.position;
            set { if (local) transform.localPosition = value; else transform.position = value; }
        }

        void OnWaypointChange(int index)
        {
            currentPoint = reverse ? startPoint - index : startPoint + index;
            if (events == null || currentPoint < 0 || currentPoint >= events.Count) return;
            events[currentPoint]?.Invoke();
        }

        void ReachedEnd()
        {
            switch (loopType)
            {
                case LoopType.loop: startPoint = reverse ? waypoints.Length - 1 : 0; moveToPath = false; CreateTween(); break;
                case LoopType.pingPong: reverse = !reverse; startPoint = currentPoint; moveToPath = false; CreateTween(); break;
            }
        }

        public void Pause(float seconds = 0f)
        {
            StopCoroutine("Wait");
            if (tween != null && tween.IsPlaying()) tween.Pause();
            if (seconds > 0) StartCoroutine("Wait", seconds);
        }

        IEnumerator Wait(float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Resume();
        }

        public void Resume()
        {
            StopCoroutine("Wait");
            if (tween != null) tween.Play();
        }

        public void Stop()
        {
            StopAllCoroutines();
            if (tween != null) tween.Kill();
            tween = null;
        }

        public void ResetToStart()
        {
            Stop();
            currentPoint = 0;
            var wp = pathContainer != null ? pathContainer.Waypoints : null;
            if (wp != null && wp.Length > 0)
                transform.position = wp[Mathf.Clamp(startPoint, 0, wp.Length - 1)].position + new Vector3(0, sizeToAdd, 0);
        }
    }
}
