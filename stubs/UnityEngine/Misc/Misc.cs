// Stand-in for smaller Unity types: Profiler (answering from the .NET GC), WWW (a finished request with no data),
// and a placeholder for the Sprites namespace that src only names in a using line.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
    }
}

namespace UnityEngine.Sprites
{
    internal static class SpritesStandIn { }
}

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url) { this.url = url; }
        public string url { get; }
        public byte[] bytes => new byte[0];
        public bool isDone => true;
        public override bool keepWaiting => false;
        public void Dispose() { }
    }
}
