// Stand-in for the NoBoilerplate helper library (NoBoilerplate namespace): src only names the namespace in a using line, so it holds one placeholder type.
namespace NoBoilerplate
{
    internal static class NoBoilerplateStandIn { }
}
