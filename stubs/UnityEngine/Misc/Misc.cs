// Stand-in for smaller Unity types: Profiler (answering from the .NET GC), WWW (a finished request with no data),
// FormerlySerializedAs, Sprites.DataUtility, CullingGroup and Terrain: values held, nothing else.
using System;

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        public static bool enabled { get; set; }
        public static bool supported => true;
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
        public static long GetTotalReservedMemoryLong() => GC.GetGCMemoryInfo().HeapSizeBytes;
        public static long GetTotalUnusedReservedMemoryLong() => Math.Max(0, GetTotalReservedMemoryLong() - GetTotalAllocatedMemoryLong());
        public static long GetMonoHeapSizeLong() => GC.GetGCMemoryInfo().HeapSizeBytes;
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);
        public static uint GetTotalAllocatedMemory() => (uint)Math.Min(uint.MaxValue, GetTotalAllocatedMemoryLong());
        public static uint GetTotalReservedMemory() => (uint)Math.Min(uint.MaxValue, GetTotalReservedMemoryLong());
        public static uint GetMonoHeapSize() => (uint)Math.Min(uint.MaxValue, GetMonoHeapSizeLong());
        public static uint GetMonoUsedSize() => (uint)Math.Min(uint.MaxValue, GetMonoUsedSizeLong());
        public static long GetRuntimeMemorySizeLong(Object o) => 0;
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { this.oldName = oldName; }
        public string oldName { get; }
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        public static Vector4 GetInnerUV(Sprite sprite) => new Vector4(0, 0, 1, 1);
        public static Vector4 GetOuterUV(Sprite sprite) => new Vector4(0, 0, 1, 1);
        public static Vector4 GetPadding(Sprite sprite) => Vector4.zero;
        public static Vector2 GetMinSize(Sprite sprite) => Vector2.zero;
    }
}

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url) { this.url = url; }
        public WWW(string url, byte[] postData) : this(url) { }
        public string url { get; }
        public string text => "";
        public byte[] bytes => new byte[0];
        public string error => null;
        public bool isDone => true;
        public float progress => 1;
        public Texture2D texture => new Texture2D(2, 2);
        public AudioClip GetAudioClip() => AudioClip.Create(url, 0, 1, 44100, false);
        public override bool keepWaiting => false;
        public void Dispose() { }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s ?? "");
    }
    public struct BoundingSphere { public Vector3 position; public float radius; public BoundingSphere(Vector3 pos, float rad) { position = pos; radius = rad; } public BoundingSphere(Vector4 packedSphere) { position = new Vector3(packedSphere.x, packedSphere.y, packedSphere.z); radius = packedSphere.w; } }
    public struct CullingGroupEvent
    {
        public int index { get; set; }
        public bool isVisible { get; set; }
        public bool wasVisible { get; set; }
        public bool hasBecomeVisible => isVisible && !wasVisible;
        public bool hasBecomeInvisible => !isVisible && wasVisible;
        public int currentDistance { get; set; }
        public int previousDistance { get; set; }
    }
    public class CullingGroup : IDisposable
    {
        public delegate void StateChanged(CullingGroupEvent sphere);
        public StateChanged onStateChanged { get; set; }
        public bool enabled { get; set; } = true;
        public Camera targetCamera { get; set; }
        BoundingSphere[] spheres = new BoundingSphere[0];
        int count;
        public void SetBoundingSpheres(BoundingSphere[] array) => spheres = array ?? new BoundingSphere[0];
        public void SetBoundingSphereCount(int count) => this.count = count;
        public void EraseSwapBack(int index) { if (index < count) { spheres[index] = spheres[count - 1]; count--; } }
        public void SetBoundingDistances(float[] distances) { }
        public void SetDistanceReferencePoint(Vector3 point) { }
        public void SetDistanceReferencePoint(Transform transform) { }
        public bool IsVisible(int index) => index >= 0 && index < count;
        public int GetDistance(int index) => 0;
        public int QueryIndices(bool visible, int[] result, int firstIndex) => 0;
        public void Dispose() { }
    }

    public sealed class TerrainData : Object
    {
        public Vector3 size { get; set; } = new Vector3(1000, 600, 1000);
        public int heightmapResolution { get; set; } = 513;
        public float GetHeight(int x, int y) => 0;
        public float GetInterpolatedHeight(float x, float y) => 0;
        public Vector3 GetInterpolatedNormal(float x, float y) => Vector3.up;
    }
    public sealed class Terrain : Behaviour
    {
        public static Terrain activeTerrain => Object.FindObjectOfType<Terrain>();
        public static Terrain[] activeTerrains => Object.FindObjectsOfType<Terrain>();
        public TerrainData terrainData { get; set; } = new TerrainData();
        public bool drawTreesAndFoliage { get; set; } = true;
        public float detailObjectDistance { get; set; } = 80;
        public float treeDistance { get; set; } = 5000;
        public float heightmapPixelError { get; set; } = 5;
        public float basemapDistance { get; set; } = 1000;
        public Material materialTemplate { get; set; }
        public float SampleHeight(Vector3 worldPosition) => transform.position.y;
        public Vector3 GetPosition() => transform.position;
        public void Flush() { }
    }
}
