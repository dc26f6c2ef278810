// Stand-in for VacuumShaders' The Amazing Wireframe Shader (VacuumShaders.TheAmazingWireframeShader namespace): src only names the namespace in a using line, so it holds one placeholder type.
namespace VacuumShaders.TheAmazingWireframeShader
{
    internal static class WireframeShaderStandIn { }
}
