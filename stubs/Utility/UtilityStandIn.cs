// Stand-in for an outside Utility library (Utility namespace): src only names the namespace in a using line, so it holds one placeholder type.
namespace Utility
{
    internal static class UtilityStandIn { }
}
