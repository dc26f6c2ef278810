/*
 * Plans a ballistic jump between two points and replays it over time. Set, or the three-argument
 * constructor, stores the endpoints and settings. init then picks gravity, calculate solves the
 * launch angle, vertical launch speed and flight time, and on success buildGameObject adds a
 * two-point BezierCurve under a shared container. step and getStatusAtTime return position and
 * velocity: the horizontal part is a linear blend from start to end, and the vertical part follows
 * constant gravity of magnitude g. Reaching totalTime destroys the curve object.
 */
using UnityEngine;

namespace CommonTools
{
	public struct TrajectoryStatus
	{
		public Vector3 position;
		public Vector3 velocity;
	}

    public class Trajectory
    {
        public static string TrajectoryObjectName = "TrajectoryObject";

        /// <summary>
        /// Shared parent of every curve object, created by the first init that finds it missing.
        /// </summary>
        private static GameObject TrajectoryContainer;

		public Vector3 startPoint;
		public Vector3 endPoint;
		public Vector3 startDirection;
		public Vector3 endDirection;
		public float totalTime;
		public float currentTime;
		/// <summary>
		/// Only step updates this, clamped to 0..1.
		/// </summary>
		public float percentage;

        public BezierCurve realWorldPath;

        private TrajectorySettings settings;

        private Vector3 gravity;
		private float g;

        private bool vertical;
        private Vector3 intersection;

		/// <summary>
		/// Initial upward speed used by the vertical formula in getStatusAtTime.
		/// </summary>
		private float startVelocityY;

		/// <summary>
		/// Leaves every field at its default; Set must run before step or getStatusAtTime.
		/// </summary>
		public Trajectory()
        {

        }

        public Trajectory(Vector3 start, Vector3 end, TrajectorySettings cfg = new TrajectorySettings())
        {
			this.startPoint = start;
			this.endPoint = end;
			this.settings = cfg;

			this.init();

			bool success = calculate();
            if (success)
            {
                this.buildGameObject();
            }
        }

		/// <summary>
		/// currentTime and percentage are not reset here, so a reused instance keeps its old clock.
		/// </summary>
		public void Set (Vector3 start, Vector3 end, TrajectorySettings cfg = new TrajectorySettings()) 
		{
			this.startPoint = start;
			this.endPoint = end;
			this.settings = cfg;

			this.init ();

			bool success = this.calculate ();
			if (success) 
			{
				this.buildGameObject ();
			}
		}

		#region private methods
		private void init ()
		{
			if (TrajectoryContainer == null) 
			{
				TrajectoryContainer = new GameObject ("TrajectoryContainer");
			}

			// A zero vector in settings means no custom gravity, so Physics.gravity is used; later
			// code uses only its magnitude, acting along -y.
			if (settings.gravity == Vector3.zero) 
			{
				this.gravity = Physics.gravity;
			} 
			else 
			{
				this.gravity = this.settings.gravity;
			}
			this.g = this.gravity.magnitude;
		}

		private bool calculate ()
		{
			float a1 = 0f;
			float a2 = 0f;

			float  time, v, y;
			Vector3 d = endPoint - startPoint;
			// Coinciding points have no trajectory; nothing is built.
			if (d == Vector3.zero) {
				return false;
			}
			Vector3 hdir = d;
			hdir.y = 0;
			hdir = hdir.normalized;
			// p holds the horizontal distance and the height change; for example d=(3,1,4) gives
			// p=(5,1).
			Vector2 p = new Vector2 (Mathf.Sqrt (d.x * d.x + d.z * d.z), d.y);
			// v2 is the launch speed; for example, with g=9.81 and no startMagnitude it is 49.05.
			float v2 = (settings.startMagnitude > 0) ? settings.startMagnitude : (this.g * 5);	//default velocity = g * 5
			// Discriminant of the angle-of-reach formula tan a = (v² ± √root)/(g·x); a negative
			// value means the target is out of reach at this speed. Example: g=10, v=10, x=10, y=0
			// gives root=0.
			float root = Mathf.Pow (v2, 4) - g * (g * p.x * p.x + 2 * p.y * v2 * v2);
			if (root < 0) {
				return false;
			}
            PlatformJumpMask mask = PlatformJumpMask.Both;
			Quaternion rot = new Quaternion ();
			rot.SetFromToRotation (UnityEngine.Vector3.right, hdir);
			//calculate
			Vector3 d1, d2;
			// sign=1 gives the steep angle a2 and sign=-1 the flat angle a1.
			for (int sign = 1; sign >= -1; sign -= 2) {
				float angle = Mathf.Atan ((v2 * v2 + sign * Mathf.Sqrt (root)) / (g * p.x));
				if (sign < 0) {
					a1 = angle;
				} else {
					a2 = angle;
				}
				d1 = UnityEngine.Quaternion.AngleAxis (angle * Mathf.Rad2Deg, UnityEngine.Vector3.forward) * UnityEngine.Vector3.right;
				d1 = rot * d1;
				v = v2 * Mathf.Cos (angle);
				time = p.x / v;
				y = v2 * Mathf.Sin (angle) - time * g;
				d2 = new Vector3 (v, y, 0);
				d2.Normalize ();
				d2 = rot * d2;
			}
			// Uses the mean of the two angles; for example, 30° and 60° give 45°.
			float a = (a2 + a1) / 2;
			// Solves y = x·tan a − g·x²/(2v²cos²a) for v, so the arc at angle a passes exactly
			// through (p.x, p.y); a negative value under the root yields NaN, and then the earlier
			// speed is kept.
			float v3 = p.x / Mathf.Cos (a) * Mathf.Sqrt (0.5f * g / (p.x * Mathf.Tan (a) - p.y));
			if (!float.IsNaN (v3)) {
				v2 = v3;
			}
			// Tilts +x up by a in the xy plane, then rot turns +x onto the horizontal direction to
			// the target.
			d1 = UnityEngine.Quaternion.AngleAxis (a * Mathf.Rad2Deg, UnityEngine.Vector3.forward) * UnityEngine.Vector3.right;
			d1 = rot * d1;
			v = v2 * Mathf.Cos (a);
			// A horizontal speed under 0.001 is treated as a purely vertical move.
			if (v < 0.001) {
				//only vertical
				v = 0;
				y = p.y > 0 ? v2 : -v2;
				// Rising: the time and speed make the apex land at height p.y; for example,
				// p.y=4.905 and g=9.81 give 1 s and 9.81 m/s.
				if (p.y > 0) {
					float t2 = 0;
					totalTime = Mathf.Sqrt (2 * (p.y + t2) / g) + Mathf.Sqrt (2 * t2 / g);
					startVelocityY = Mathf.Sqrt (2 * (p.y + t2) * g);
				} else {
					// Falling: free fall from rest; for example, p.y=-19.62 and g=9.81 give 2 s.
					totalTime = Mathf.Sqrt (2 * -p.y / g);
					startVelocityY = 0;
				}
			} else {
				// Flight time is horizontal distance over horizontal speed; y becomes the vertical
				// speed on arrival and sets the end direction.
				time = p.x / v;
				totalTime = time;
				startVelocityY = v2 * Mathf.Sin (a);
				y = startVelocityY - time * g;
			}
			d2 = new Vector3 (v, y, 0);
			d2.Normalize ();
			d2 = rot * d2;
			startDirection = d1;
			endDirection = d2;
			// The launch line from the start and the reversed arrival line from the end meet at
			// the curve's shared control point; when they do not meet, a straight two-point curve
			// is built.
			bool intersect = Math3d.LineLineIntersection (out intersection, startPoint, d1, endPoint, -d2);
			vertical = !intersect;
			return true;
		}

        private void buildGameObject()
        {
            if (vertical)
            {
				//initialize object
				GameObject obj = new GameObject(TrajectoryObjectName);
				obj.transform.parent = TrajectoryContainer.transform;
				BezierCurve bezier = obj.AddComponent<BezierCurve>();
				//add points
				bezier.AddPointAt(startPoint);
				bezier.AddPointAt(endPoint);

				this.realWorldPath = bezier;
            }
            else
            {
				//initialize object
				GameObject obj = new GameObject(TrajectoryObjectName);
				obj.transform.parent = TrajectoryContainer.transform;
				BezierCurve bezier = obj.AddComponent<BezierCurve>();
				//add points
				BezierPoint p = bezier.AddPointAt(startPoint);
				// Handles two-thirds of the way toward the intersection turn the quadratic curve
				// start–intersection–end into the same cubic; handles are stored in each point's
				// local space.
				p.handle2 = p.transform.InverseTransformPoint(Vector3.Lerp(startPoint, intersection, 2f / 3));
				BezierPoint p2 = bezier.AddPointAt(endPoint);
				p2.handle1 = p2.transform.InverseTransformPoint(Vector3.Lerp(endPoint, intersection, 2f / 3));

				this.realWorldPath = bezier;
            }

			this.realWorldPath.gizmoVisible = !this.settings.gizmoHidden;
        }
		#endregion

		#region public methods
		public TrajectoryStatus step (float deltaTime)
		{
			this.currentTime += deltaTime;
			this.percentage = Mathf.Clamp01 (this.currentTime / this.totalTime);

			return this.getStatusAtTime (this.currentTime);
		}

		public TrajectoryStatus getStatusAtTime (float elapsedTime)
		{
			// Clamping keeps times past the end at the end point.
			elapsedTime = Mathf.Clamp (elapsedTime, 0, this.totalTime);

			TrajectoryStatus status = new TrajectoryStatus ();

			Vector3 position = Vector3.Lerp (this.startPoint, this.endPoint, elapsedTime / this.totalTime);
			// Replaces the lerped height with y0 + v0·t − ½g·t².
			position.y = ((this.startVelocityY - 0.5f * g * elapsedTime) * elapsedTime) + this.startPoint.y;

			Vector3 velocity = (this.endPoint - this.startPoint) / this.totalTime;
			velocity.y = this.startVelocityY - this.g * elapsedTime;

			status.position = position;
			status.velocity = velocity;

			// Once the end is reached the curve object is destroyed, but later calls still return
			// the end state.
			if (elapsedTime >= this.totalTime) {
				this.Destroy ();
			}

			return status;
		}

		public void Destroy ()
		{
			if (this.realWorldPath != null) 
			{
				MonoBehaviour.Destroy (this.realWorldPath.gameObject);
			}

		}
		#endregion
    }
}
