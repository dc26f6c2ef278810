// Stand-in for Unity's Post-processing Stack v1 (UnityEngine.PostProcessing): only GraphicsUtils.Destroy, which
// src's own copy of MaterialFactory calls; nothing is rendered.
namespace UnityEngine.PostProcessing
{
    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}
