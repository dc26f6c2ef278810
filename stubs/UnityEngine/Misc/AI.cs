// Stand-in for UnityEngine.AI: src only names the namespace in a using line, so it holds one placeholder type.
namespace UnityEngine.AI
{
    internal static class AIStandIn { }
}
