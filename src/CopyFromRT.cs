/*
 * Points a second camera at its own screen-sized render texture and, as an image effect, blits
 * each frame through a material built from the shader, with that texture bound as _FilterTex and
 * _Color set to red.
 */
using UnityEngine;

/*
CopyFromRT.cs
*/

[ExecuteInEditMode]
public class CopyFromRT : MonoBehaviour {

	public Camera sourceCamera;
	public Shader shader;

	private Material material;
	private RenderTexture RT;

	void Start () {
		int scale = 1;
		// With scale 1 the texture matches the screen; a scale of 2 would give 960x540 on a
		// 1920x1080 screen.
		RT = new RenderTexture(Screen.width/scale, Screen.height/scale, 16);
		sourceCamera.targetTexture = RT;
	}

	void OnDestroy () {
		RT.Release();
		sourceCamera.targetTexture = null;
	}

	Material GetMaterial () {
		if (material == null) {
			material = new Material(shader);
			// Created lazily and kept out of the scene and saves, so it is reused on every frame.
			material.hideFlags = HideFlags.HideAndDontSave;
		}
		return material;
	}

	void OnRenderImage (RenderTexture source, RenderTexture dest) {
		sourceCamera.Render(); // render the scene into RT
		material = GetMaterial();
		material.SetColor("_Color", Color.red);
		material.SetTexture("_FilterTex", RT);
		Graphics.Blit(source, dest, material);
	}
}
