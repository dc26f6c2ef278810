// Stand-in for Unity's Post-processing Stack v2 (UnityEngine.Rendering.PostProcessing namespace): src only names the namespace in a using line, so it holds one placeholder type.
namespace UnityEngine.Rendering.PostProcessing
{
    internal static class PostProcessingV2StandIn { }
}
