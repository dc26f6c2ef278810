using UnityEngine;

public class TexturePan : MonoBehaviour
{
    public float scrollSpeed = 1.0f;
    private Renderer rend;
	// Use this for initialization
	void Start ()
	{
	    // The Renderer is cached once, so it must exist on this object at Start.
	    rend = GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update ()
	{
	    // The offset grows with time and scrolls the main texture along V only; a wrapping texture
	    // hides the growth.
	    float offset = Time.time * scrollSpeed;
	    rend.material.SetTextureOffset("_MainTex", new Vector2(0, offset));
	}
}
