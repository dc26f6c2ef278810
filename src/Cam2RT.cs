/*
 * Renders the attached camera into a RenderTexture scaled from the screen size and shows it on a
 * fixed RawImage in the game canvas. Update polls the screen size every frame and rebuilds the
 * texture whenever it changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class Cam2RT : MonoBehaviour {

	private RenderTexture rt;
	private Vector2 resolution;
    private Camera cam;
    private RawImage targetImage;
    /// <summary>
    /// Scale for both texture sides, shared by all instances; a new value only takes effect at the
    /// next rebuild.
    /// </summary>
    private static float modifier = 1f;


	void Start () {

        targetImage = GameObject.Find("GameUI/GameCanvas/RenderTexture").GetComponent<RawImage>();
        targetImage.enabled = true;
		resolution = new Vector2 (Screen.width, Screen.height);
        cam = GetComponent<Camera>();

		assignNewRT();
	}
    

    void OnEnable()
     {
        // OnEnable runs before Start on first activation, so targetImage is still null then and
        // this check skips it.
        if (targetImage != null)
        {
            targetImage.enabled = true;
        }
     }


     void OnDisable()
     {
        if (targetImage != null)
        {
            targetImage.enabled = false;
        }
     }


	void Update () {
		if (resolution.x != Screen.width || resolution.y != Screen.height) {
			resolution.x = Screen.width;
			resolution.y = Screen.height;

			OnResolutionChange();
		}
	}

	void OnResolutionChange()
	{
		assignNewRT ();

	}


    public static void SetModifier(float percentage)
    {
        modifier = percentage;
    }
	

	private void assignNewRT()
	{
        if (cam.targetTexture != null)
            cam.targetTexture.Release();
		// Sides are rounded after scaling, e.g. 1920×1080 at modifier 0.5 gives 960×540; 24 is the
		// depth-buffer bit count.
		rt = new RenderTexture ((int)Mathf.Round(resolution.x * modifier),(int)Mathf.Round(resolution.y * modifier),24, RenderTextureFormat.ARGB32);
		rt.Create ();
		cam.targetTexture = rt;
        targetImage.texture = rt;

	}

}
