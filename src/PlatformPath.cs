/*
 * Links two platforms with a walk or a jump and builds a BezierCurve for it on a "PathObject"
 * child of the start platform. calculate sorts the link: platforms with the same parent need a
 * shared mesh edge and get a three-point walk through its midpoint, others get a ballistic jump
 * whose launch angle, speed and entry directions are checked against both surface normals. The
 * result sets accessibility, length and, for jumps, vecLaunch and vecLanding;
 * calculateProgressVector and getCornerRay later read the curve, and Destroy removes it.
 */
using UnityEngine;

public class PlatformPath
{
	public static int count = 0;
	public PlatformAttrs fromPlatform;
	public PlatformAttrs toPlatform;
	public PlatformPathType pathType;
	public PlatformAccessibility accessibility;
	public BezierCurve realWorldPath = null;
	/// <summary>
	/// Only its magnitude is used; jumps are always solved against the world y axis.
	/// </summary>
	public Vector3 gravity = new Vector3(0f, -9.81f, 0f);
	public PlatformPathLifeCycle lifeCycle;
    private static string pathObjectName = "PathObject";

	public PlatformPath(PlatformAttrs fp, PlatformAttrs tp)
	{
		this.fromPlatform = fp;
		this.toPlatform = tp;
		this.vecLaunch = Vector3.zero;
		this.vecLanding = Vector3.zero;
		this.calculate();
	}

	public PlatformPath(PlatformAttrs fp, PlatformAttrs tp, Vector3 g)
	{
		this.fromPlatform = fp;
		this.toPlatform = tp;
		this.vecLaunch = Vector3.zero;
		this.vecLanding = Vector3.zero;
		this.gravity = g;
		this.calculate();
	}

	/// <summary>
	/// Builds a straight two-point walk between fPos and tPos on one platform without running
	/// calculate; its length is the straight distance.
	/// </summary>
	public PlatformPath(PlatformAttrs p, Vector3 fPos, Vector3 tPos) // Test path
	{
		this.fromPlatform = p;
		this.toPlatform = p;
		this.vecLaunch = Vector3.zero;
		this.vecLanding = Vector3.zero;

		this.pathType = PlatformPathType.Walk;
		this.accessibility = this.fromPlatform.accessability;
		this.distance = Vector3.Distance(fPos, tPos);
		this.length = this.distance;

        GameObject pathgo = new GameObject(pathObjectName);
		pathgo.transform.parent = this.fromPlatform.transform;
		this.realWorldPath = pathgo.AddComponent<BezierCurve>();
		this.realWorldPath.AddPointAt(fPos);
		this.realWorldPath.AddPointAt(tPos);
		this.realWorldPath.drawColor = new Color(0.5f, 0.5f, 1f, 0.5f);
	}

	public float distance
    {
        get; private set;
    }

	public float length
    {
        get; private set;
    }

	public Vector3 vecLaunch
    {
        get; private set;
    }

	public Vector3 vecLanding
    {
        get; private set;
    }

	public void calculate()
	{
		// On a missing platform only distance and pathType are reset; accessibility, curve and
		// length keep their earlier values.
		if (this.fromPlatform == null || this.toPlatform == null) {
			this.distance = 0f;
			this.pathType = PlatformPathType.Unknown;
			return;
		}

		this.distance = Vector3.Distance(this.fromPlatform.centroid, this.toPlatform.centroid);

		// The curve of an earlier calculation sits on its own "PathObject" child, so that object
		// is removed.
		if (this.realWorldPath != null) {
			Object.Destroy(this.realWorldPath.gameObject);
			this.realWorldPath = null;
		}

		// Dangerous outranks Unreachable: one dangerous and one unreachable platform give
		// Dangerous.
		if (this.fromPlatform.accessability == PlatformAccessibility.Dangerous || this.toPlatform.accessability == PlatformAccessibility.Dangerous)
			this.accessibility = PlatformAccessibility.Dangerous;
		else if (this.fromPlatform.accessability == PlatformAccessibility.Unreachable || this.toPlatform.accessability == PlatformAccessibility.Unreachable)
			this.accessibility = PlatformAccessibility.Unreachable;
		else
			this.accessibility = PlatformAccessibility.Safe;

		if (this.fromPlatform.transform.parent == this.toPlatform.transform.parent)
		{
			this.pathType = PlatformPathType.Walk;
			
			bool pathFound = false;
			Vector3 t1 = Vector3.zero, t2 = Vector3.zero;
			Vector3 v1, v2, pathPos;
			
			// Border pairs are compared as raw mesh coordinates of each platform; an edge is
			// shared when the other platform lists the same two points in reverse order, as
			// neighbouring triangles wind a common edge oppositely.
			Vector3[] fromVertices = this.fromPlatform.GetComponent<MeshFilter>().sharedMesh.vertices;
			Vector3[] toVertices;
			
			for (int i = 0; i < this.fromPlatform.borderPoints.Length; i += 2)
			{
				t1 = fromVertices[this.fromPlatform.borderPoints[i]];
				t2 = fromVertices[this.fromPlatform.borderPoints[i+1]];
				
				toVertices = this.toPlatform.GetComponent<MeshFilter>().sharedMesh.vertices;
				for (int j = 0; j < this.toPlatform.borderPoints.Length; j += 2)
				{
					v1 = toVertices[this.toPlatform.borderPoints[j]];
					v2 = toVertices[this.toPlatform.borderPoints[j+1]];
					
					if (t1 == v2 && t2 == v1)
					{
						pathFound = true;
						break;
					}
				}
				
				if (pathFound)
					break;
			}
			
			if (pathFound)
			{
				// The walk bends at the shared edge's midpoint, moved into world space through the
				// start platform's transform; length sums the two straight legs, e.g. legs of 3
				// and 4 give 7.
				pathPos = fromPlatform.transform.TransformPoint(Vector3.Lerp(t1, t2, 0.5f));

                GameObject pathgo = new GameObject(pathObjectName);
				pathgo.transform.parent = this.fromPlatform.transform;
				this.realWorldPath = pathgo.AddComponent<BezierCurve>();
				this.realWorldPath.AddPointAt(fromPlatform.centroid);
				this.realWorldPath.AddPointAt(pathPos);
				this.realWorldPath.AddPointAt(toPlatform.centroid);
				this.realWorldPath.drawColor = new Color(0.5f, 0.5f, 1f, 0.5f);

                this.length = Vector3.Distance(fromPlatform.centroid, pathPos);
				this.length += Vector3.Distance(toPlatform.centroid, pathPos);
			}
			else
				this.accessibility = PlatformAccessibility.Unreachable;
		}
		else
		{
			this.pathType = PlatformPathType.Jump;
			
			Vector3 heightVector = toPlatform.centroid - fromPlatform.centroid;
			float angle = Vector3.Angle(fromPlatform.normal, heightVector);
			// A start surface whose normal points sideways or down cannot launch toward a target
			// more than 90° from that normal; a target surface facing sideways or down cannot be
			// landed on when its normal faces away from the start.
			if (angle > 90f && fromPlatform.normal.y < 0.01f)
				this.accessibility = PlatformAccessibility.Unreachable;
			else if (toPlatform.normal.y < 0.01f && Vector3.Angle(toPlatform.normal, heightVector) <= 90f)
				this.accessibility = PlatformAccessibility.Unreachable;
			
			Color pathColor = Color.black;
			if (this.accessibility != PlatformAccessibility.Unreachable)
			{				
				float thetaOne = 0f; // Small theta
				float thetaTwo = 0f; // Large theta
				
				float r, vX, vY;
				
				Vector3 hVec = toPlatform.centroid - fromPlatform.centroid;
				
				Vector3 dirVec = hVec;
				dirVec.y = 0f;
				dirVec = dirVec.normalized;
				
				// vec describes the jump in a vertical plane: x is the horizontal distance, y the
				// height gain.
				Vector2 vec = new Vector2(Mathf.Sqrt(hVec.x * hVec.x + hVec.z * hVec.z), hVec.y);
				
				float g = gravity.magnitude;
				// Launch speed is fixed at five times g, about 49.05 for default gravity, for the
				// reachability test.
				float velocity = g * 5f;
				
				// Discriminant of tanθ = (v² ± √min)/(g·x) for hitting (x, y) at speed v; negative
				// means the target is out of range at that speed. E.g. x = 10, y = 0 gives min =
				// v⁴ − 9.81²·100, which is positive here.
				float min = Mathf.Pow(velocity, 4f) - g * (g * vec.x * vec.x + 2f * vec.y * velocity * velocity);
				
				if (min < 0f)
					this.accessibility = PlatformAccessibility.Unreachable;
				else
				{
					pathColor = new Color(Random.Range(0.3f, 0.9f), Random.Range(0.3f, 0.9f), Random.Range(0.3f, 0.9f), 0.5f);
					
					PlatformJumpMask jumpMask = PlatformJumpMask.Both;
					Quaternion dirRotation = new Quaternion();
					dirRotation.SetFromToRotation(Vector3.right, dirVec);
					
					// i = +1 yields the steep root stored in thetaTwo, i = −1 the flat root stored
					// in thetaOne.
					for (int i = 1; i >= -1; i -= 2)
					{
						float theta = Mathf.Atan((velocity * velocity + i * Mathf.Sqrt(min)) / (g * vec.x));	
						
						if (i < 0)
							thetaOne = theta;
						else
							thetaTwo = theta;
						
						// vecA is the launch direction and vecB the arrival direction, both built
						// in the x-y plane and rotated so +x points along the horizontal heading.
						Vector3 vecA = Quaternion.AngleAxis(theta * Mathf.Rad2Deg, Vector3.forward) * Vector3.right;
						vecA = dirRotation * vecA;
						
						vX = velocity * Mathf.Cos(theta);
						r = vec.x / vX;
						// Arrival vertical speed after the flight time r = x / vX.
						vY = velocity * Mathf.Sin(theta) - r * g;
						
						Vector3 vecB = new Vector3(vX, vY, 0f);
						vecB.Normalize();
						vecB = dirRotation * vecB;
						
						// A candidate whose launch does not leave along the start normal, or whose
						// arrival does not move against the target normal, clears one bit of
						// jumpMask; with both bits cleared the jump is unreachable.
						if (Vector3.Dot(vecA, this.fromPlatform.normal) <= 0f || Vector3.Dot(vecB, this.toPlatform.normal) >= 0f)
						{
							if (i > 0) // Small
								jumpMask &= ~PlatformJumpMask.Small;
							else // Large
								jumpMask &= ~PlatformJumpMask.Large;
						}
					}
					
					if (jumpMask == PlatformJumpMask.None)
						this.accessibility = PlatformAccessibility.Unreachable;
					
					if (this.accessibility != PlatformAccessibility.Unreachable)
					{
						float selectedTheta;
						// Takes the flat root when the two roots are more than 160° apart or the
						// flat one exceeds 80°, otherwise their mean; e.g. roots of 20° and 70°
						// give 45°.
						if (((thetaTwo - thetaOne) * Mathf.Rad2Deg > 160f) || (thetaOne * Mathf.Rad2Deg > 80f))
							selectedTheta = thetaOne;
						else
							selectedTheta = (thetaTwo + thetaOne) / 2f;
						
						// Speed needed to hit (x, y) at the chosen angle, v = x/cosθ·√(g /
						// (2(x·tanθ − y))); when x·tanθ < y the root is NaN and the fixed speed is
						// kept.
						float v = vec.x / Mathf.Cos(selectedTheta) * Mathf.Sqrt(0.5f * g / (vec.x * Mathf.Tan(selectedTheta) - vec.y));
						if (float.IsNaN(v) == false)
							velocity = v;
						
						Vector3 launchVec = Quaternion.AngleAxis(selectedTheta * Mathf.Rad2Deg, Vector3.forward) * Vector3.right;
						launchVec = dirRotation * launchVec;
						
						vX = velocity * Mathf.Cos(selectedTheta);
                        // A nearly vertical launch is treated as straight up or down, which avoids
                        // dividing by vX.
                        if (vX < 0.001)
                        {
                            vX = 0f;
                            vY = (vec.y > 0f) ? velocity : -velocity;
                        }
                        else
                        {
                            r = vec.x / vX;
                            vY = velocity * Mathf.Sin(selectedTheta) - r * g;
                        }
						
						Vector3 landVec = new Vector3(vX, vY, 0f);
						landVec.Normalize();
						landVec =  dirRotation * landVec;
						
						// Launch must stay within 70° of the start normal and arrival at least
						// 110° from the target normal, i.e. coming down into the surface.
						if (Vector3.Angle(launchVec, fromPlatform.normal) > 70f || Vector3.Angle(landVec, toPlatform.normal) < 110f)
							this.accessibility = PlatformAccessibility.Unreachable;
						else
						{
							Vector3 intPoint;
							// Where the launch line and the reversed landing line cross gives the
							// control point of a quadratic arc; handles placed 2/3 of the way
							// toward it turn that arc into the equivalent cubic curve.
							bool hasIntPoint = Math3d.LineLineIntersection(out intPoint, this.fromPlatform.centroid, launchVec, this.toPlatform.centroid, -landVec);
							if (hasIntPoint)
							{
                                GameObject pathgo = new GameObject(pathObjectName);
								pathgo.transform.parent = this.fromPlatform.transform;
								BezierCurve bc = pathgo.AddComponent<BezierCurve>();
								BezierPoint bp = bc.AddPointAt(this.fromPlatform.centroid);
								bp.handle2 = bp.transform.InverseTransformPoint(
									Vector3.Lerp(this.fromPlatform.centroid, intPoint, 2f/3f));
								BezierPoint endBp = bc.AddPointAt(this.toPlatform.centroid);
								endBp.handle1 = endBp.transform.InverseTransformPoint(
									Vector3.Lerp(this.toPlatform.centroid, intPoint, 2f/3f));

								bc.drawColor = pathColor;
								this.realWorldPath = bc;
                                this.length = realWorldPath.length;
							}
							else
							{
                                GameObject pathgo = new GameObject(pathObjectName);
								pathgo.transform.parent = this.fromPlatform.transform;
								BezierCurve bc = pathgo.AddComponent<BezierCurve>();
								bc.AddPointAt(this.fromPlatform.centroid);
								bc.AddPointAt(this.toPlatform.centroid);
								bc.drawColor = pathColor;
								this.realWorldPath = bc;
								// Without a crossing point the jump is drawn as a straight
								// two-point curve and its length is the centroid distance.
								this.length = distance;
							}

							this.vecLaunch = launchVec;	
							this.vecLanding = landVec;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Steers a Transform along the curve: mytg is the curve point at progress, and dirVec points
	/// to the curve about 0.1 units further on, or to the end when less than that remains.
	/// </summary>
	public void calculateProgressVector(out Vector3 target, ref float progress, Transform tf, bool endOfRoute = true, float approximateDistance = 10f)
	{
		Vector3 mytg = this.realWorldPath.GetPointAt(progress);
		Vector3 tgStart = this.realWorldPath.GetPointAt(0f);
		Vector3 tgEnd = this.realWorldPath.GetPointAt(1f);
		Vector3 myPos = tf.position;
		Vector3 myFwd = tf.forward;
		Vector3 dirVec;
		
		if ((1-progress) * this.length > 0.1f)
			dirVec = this.realWorldPath.GetPointAt(progress + 0.1f / this.length) - mytg;
		else
			dirVec = tgEnd-mytg;
		
		Vector3 localVec = mytg - myPos;

		if (Vector3.Dot(localVec, dirVec) < 0f)
		{
			// When the Transform is already past mytg along dirVec, progress advances by 0.8 of
			// the gap over the length, e.g. a 5-unit gap on a 20-unit path adds 0.2.
			progress = progress + localVec.magnitude * 0.8f / this.length;
		}
		
		if (endOfRoute && Vector3.Distance(myPos, tgEnd) < approximateDistance)
		{
			target = tgEnd;
		}
		else
		{
			// The aim point lies 12 units ahead, or 2 units when still within 1 unit of the start
			// and facing more than 10° away from the path.
			float dist = 12f;
			if (Vector3.Distance(tgStart, myPos) < 1f && Vector3.Angle(dirVec, myFwd) > 10f)
				dist = 2f;
			
			target = mytg + dirVec.normalized * dist;
		}
	}

	public Ray getCornerRay()
	{
		// The ray starts at the curve's second point and continues the direction from the first;
		// for walk paths that point is the shared-edge midpoint. The curve needs at least two
		// points.
		Vector3 mid = this.realWorldPath[1].position;
		Vector3 from = this.realWorldPath[0].position;
		
		return (new Ray(){ origin = mid, direction = mid - from });
	}

	/// <summary>
	/// Removes the curve's GameObject; the other fields of this PlatformPath stay as they are.
	/// </summary>
	public void Destroy()
	{
		if (this.realWorldPath != null)
		{
			Object.Destroy(this.realWorldPath.gameObject);
		}
	}
}
