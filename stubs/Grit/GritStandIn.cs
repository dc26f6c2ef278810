// Stand-in for the Grit library (Grit namespace): src only names the namespace in a using line, so it holds one placeholder type.
namespace Grit
{
    internal static class GritStandIn { }
}
