/*
 * Caches one material per shader name, creating it from Shader.Find on first request, and destroys
 * every cached material on Dispose.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

		public Material Get(string shaderName)
		{
			Material material;

			// On a cache miss, an unknown shader name throws ArgumentException and nothing is
			// cached.
			if (!m_Materials.TryGetValue(shaderName, out material))
			{
				var shader = Shader.Find(shaderName);
				if (shader == null)
				{
					throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));
				}

				// The name keeps the text after the last '/', so "Hidden/Post FX/Bloom" becomes
				// "PostFX - Bloom"; DontSave keeps the material out of saved scenes.
				material = new Material(shader)
				{
					name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
					hideFlags = HideFlags.DontSave
				};
				m_Materials.Add(shaderName, material);
			}

			return material;
		}

		public void Dispose()
		{
			foreach (var mat in m_Materials.Values)
				GraphicsUtils.Destroy(mat);

			// Cleared so that later Get calls build new materials instead of returning destroyed
			// ones.
			m_Materials.Clear();
		}
	}
}
