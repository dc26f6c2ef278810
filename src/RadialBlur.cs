/*
 * Image effect that downsamples the frame with shader pass 0, blurs it with pass 1 in a ping-pong
 * between half-resolution temporary textures, and composites with pass 5 using the original frame
 * as _RemoveTex and the tint as _Color. The light's viewport position, taken from this object's
 * Camera, is passed as _SunPosition, and the blur offset grows on every blit.
 */
using UnityEngine;

/*
RadialBlur.cs
*/

[ExecuteInEditMode]
public class RadialBlur : MonoBehaviour {

	public Shader shader;
	public Transform lightTransform;
	public Color color;
	private Material material;
	public float sunShaftBlurRadius = 0.5f;
	private bool isOpenGL;

	Material GetMaterial () {
		if (material == null) {
			material = new Material(shader);
			material.hideFlags = HideFlags.HideAndDontSave;
		}
		return material;
	}

	void Start () {
	}

	void OnRenderImage (RenderTexture source, RenderTexture dest) {
		material = GetMaterial();
		
		int divider = 2;
		int numIterations = 2;
		
		// A divider of 2 halves each side, so a 1920x1080 source gives 960x540 buffers.
		RenderTexture lrDepthBuffer = RenderTexture.GetTemporary(source.width / divider, source.height / divider, 0);

		Graphics.Blit(source, lrDepthBuffer, material, 0);
		
		Vector3 v = this.GetComponent<Camera>().WorldToViewportPoint(lightTransform.position);
		float far = 0.75f;
		
		// With a radius of 0.5 the first offset is 0.5 × 1/768, about 0.00065.
		float ofs = sunShaftBlurRadius * (1.0f / 768.0f);
		
		material.SetVector("_BlurRadius4", new Vector4(ofs, ofs, 0.0f, 0.0f) );		
		material.SetVector("_SunPosition", new Vector4(v.x, v.y, v.z, far));	
		
		// The four blur blits use offsets of 1, 6, 12 and 18 times radius/768; the final 24-times
		// value is still set when pass 5 runs.
		for (int it2 = 0; it2 < numIterations; it2++) {
			/*
			// each iteration takes 2 * 6 samples
			// we update _BlurRadius each time to cheaply get a very smooth look
			*/
			
			RenderTexture rrBuffer = RenderTexture.GetTemporary(source.width/divider, source.height/divider, 0);
			Graphics.Blit(lrDepthBuffer, rrBuffer, material, 1);
			// Each input is released right after it is read, so at most two temporaries are held
			// at once.
			RenderTexture.ReleaseTemporary(lrDepthBuffer);
			ofs = sunShaftBlurRadius * (((it2 * 2.0f + 1.0f) * 6.0f)) / (1.0f * 768.0f);
			material.SetVector("_BlurRadius4", new Vector4(ofs, ofs, 0.0f, 0.0f) );
			
			lrDepthBuffer = RenderTexture.GetTemporary(source.width / divider, source.height / divider, 0);
			Graphics.Blit(rrBuffer, lrDepthBuffer, material, 1);
			RenderTexture.ReleaseTemporary(rrBuffer);
			ofs = sunShaftBlurRadius * (((it2 * 2.0f + 2.0f) * 6.0f)) / (1.0f * 768.0f);
			material.SetVector("_BlurRadius4",new Vector4(ofs, ofs, 0.0f, 0.0f) );
		}
		
		material.SetTexture("_RemoveTex", source);
		material.SetColor("_Color", color);
		Graphics.Blit(lrDepthBuffer, dest, material, 5);
		// The last buffer is released after compositing so no temporary outlives the frame.
		RenderTexture.ReleaseTemporary(lrDepthBuffer);
	}
}
