/*
 * Inspector-edited settings for a sphere or box checker attached to a GameObject. GetSelfChecker
 * builds the matching PhysicsChecker once through PhysicsCheckerFactory and caches it; the checker
 * copies the values at that moment, so later edits here reach it only if SetCheckerData is called
 * again.
 */
using UnityEngine;

public class PhysicsCheckerData : MonoBehaviour
{
    #region Editor Variables
    [SerializeField]
    [HideInInspector]
    private Transform attachTransform;

    [SerializeField]
    [HideInInspector]
	private CheckerType type;

    [SerializeField]
    [HideInInspector]
	private LayerMask testLayerMask = Physics.DefaultRaycastLayers;

    [SerializeField]
    [HideInInspector]
	private float radius = 1f;

    [SerializeField]
    [HideInInspector]
	private Vector3 localCenter;

    [SerializeField]
    [HideInInspector]
	private Vector3 size = Vector3.one;

    [SerializeField]
	private float castLength;

    [SerializeField]
    [HideInInspector]
	private bool showHandles = true;

    [SerializeField]
    [HideInInspector]
	private bool alwaysShowHandles = false;

    [SerializeField]
    [HideInInspector]
	private Color uncheckedColor = Color.green;
	#endregion

    #region Private Variables
	private PhysicsChecker physicsChecker;
	private Vector3[] rectVectsCache = new Vector3[4];
	#endregion

    #region Public Properties
    public float Radius { get { return radius; } }
	public Vector3 LocalCenter { get { return localCenter; } }
	public Vector3 Center { get { return AttachTransform.TransformPoint(LocalCenter); } }
	public Vector3 Size
	{get
        {
            // Each axis is made non-negative, so (-2, 1, 3) becomes (2, 1, 3).
            Vector3 result = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
            return result;
        }
    }
	public CheckerType Type { get { return type; } }
	public Transform AttachTransform
	{
		get
		{
			// An unset transform falls back to this component's own transform and is stored, so
			// later reads return the same one.
			if(attachTransform == null)
			{
				attachTransform = this.transform;
			}

			return attachTransform;
		}
	}
	/// <summary>
	/// Exposes the mask's bit value, the int form that Physics queries take.
	/// </summary>
	public int RecastLayer { get { return testLayerMask.value; } }

	public PhysicsChecker GetSelfChecker()
	{
		// The checker is made on first request; if the factory returns null, as it does for a Type
		// outside its cases, creation is tried again on the next call.
		if(physicsChecker == null)
		{
			physicsChecker = PhysicsCheckerFactory.Create(this);
		}

		return physicsChecker;
	}
	public bool ShowHandles { get { return showHandles; } }
 
	public bool AlwaysShowGizmos { get { return alwaysShowHandles; } }

	public Color UncheckedColor { get { return uncheckedColor; } }

    #endregion

    #region Public Type
    public enum CheckerType
    {
        Shpere,
        Box
    }
	#endregion
}
