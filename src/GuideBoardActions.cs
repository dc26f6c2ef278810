using System.Collections.Generic;

/// <summary>
/// The guide boards currently active.
/// </summary>
public static class GuideBoardActions
{
    public static List<CullingGroupRegister> activeRegisters = new List<CullingGroupRegister>();
}
