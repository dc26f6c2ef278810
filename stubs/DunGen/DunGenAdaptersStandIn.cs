// Stand-in for DunGen's runtime adapters (DunGen.Runtime.Adapters namespace): src only names the namespace in a using line, so it holds one placeholder type.
namespace DunGen.Runtime.Adapters
{
    internal static class DunGenAdaptersStandIn { }
}
