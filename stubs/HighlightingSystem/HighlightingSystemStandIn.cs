// Stand-in for the Highlighting System plug-in (HighlightingSystem namespace): src only names the namespace in a using line, so it holds one placeholder type.
namespace HighlightingSystem
{
    internal static class HighlightingSystemStandIn { }
}
