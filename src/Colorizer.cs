/*
 * Pushes TintColor onto the _TintColor property of every renderer material in this hierarchy and
 * onto one Light found there. It reapplies only when the color has changed since the previous
 * frame, and it also runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Colorizer : MonoBehaviour
{
    public Color TintColor;
    /// <summary>
    /// Color applied on the previous frame; comparing against it keeps ChangeColor from running
    /// every frame.
    /// </summary>
    private Color oldColor;
    public bool UseInstanceWhenNotEditorMode = true;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (oldColor != TintColor)
        {
            ChangeColor(this.gameObject, TintColor);
        }
        oldColor = TintColor;
    }

    void ChangeColor(GameObject effect, Color color)
    {
        var renderers = effect.GetComponentsInChildren<Renderer>();
        foreach (var renderer in renderers)
        {
            Material m;
            // In play mode renderer.material gives each renderer its own copy. Otherwise
            // sharedMaterial edits the material that every user of it shares.
            if (UseInstanceWhenNotEditorMode && Application.isPlaying)
            {
                m = renderer.material;
            }
            else
            {
                m = renderer.sharedMaterial;
            }     
            if (m == null || !m.HasProperty("_TintColor")) continue;
            var currentColor = m.GetColor("_TintColor");
            // Keeps each material's own alpha. Because color is reused across the loop, the light
            // gets the alpha of the last material processed.
            color.a =currentColor.a;
            m.SetColor("_TintColor", color);
        }
        var pLight = effect.GetComponentInChildren<Light>();
        if (pLight != null)
        {
            pLight.color = color;
        }

    }
}
