// Stand-in for Scriptable Object Architecture (ScriptableObjectArchitecture namespace): src only names the namespace in a using line, so it holds one placeholder type.
namespace ScriptableObjectArchitecture
{
    internal static class ScriptableObjectArchitectureStandIn { }
}
