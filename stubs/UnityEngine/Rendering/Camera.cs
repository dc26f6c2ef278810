// Stand-in for UnityEngine.Camera: settings held; Camera.main is the first enabled camera tagged "MainCamera";
// world/viewport/screen conversions and rays computed with a perspective (or orthographic) projection from the transform.
using System;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }
    [Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit, Forward, DeferredLighting, DeferredShading }
    public enum OpaqueSortMode { Default, FrontToBack, NoDistanceSort }

    public sealed class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);
        public static CameraCallback onPreCull, onPreRender, onPostRender;
        public enum MonoOrStereoscopicEye { Left, Right, Mono }

        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
        /// <summary>
        /// Always null in this stub, whereas in Unity it is the camera that is rendering, during
        /// render callbacks.
        /// </summary>
        public static Camera current => null;
        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled).ToArray();
        public static int allCamerasCount => allCameras.Length;

        public float fieldOfView { get; set; } = 60;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public int eventMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0);
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public bool allowHDR { get; set; } = true;
        public bool allowMSAA { get; set; } = true;
        public bool hdr { get => allowHDR; set => allowHDR = value; }
        public bool useOcclusionCulling { get; set; } = true;
        public DepthTextureMode depthTextureMode { get; set; }
        public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;
        public RenderingPath actualRenderingPath => renderingPath == RenderingPath.UsePlayerSettings ? RenderingPath.Forward : renderingPath;
        public OpaqueSortMode opaqueSortMode { get; set; }
        public int targetDisplay { get; set; }
        public float stereoSeparation { get; set; }
        public bool stereoEnabled => false;
        public float[] layerCullDistances { get; set; } = new float[32];
        public bool layerCullSpherical { get; set; }
        /// <summary>
        /// Always a perspective matrix, even when orthographic is set, and the setter drops its
        /// value, whereas Unity returns an orthographic matrix for orthographic cameras and uses a
        /// set matrix until ResetProjectionMatrix.
        /// </summary>
        public Matrix4x4 projectionMatrix { get => Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane); set { } }
        /// <summary>
        /// The setter drops its value, whereas Unity uses a set matrix until
        /// ResetWorldToCameraMatrix is called.
        /// </summary>
        public Matrix4x4 worldToCameraMatrix { get => Matrix4x4.Scale(new Vector3(1, 1, -1)) * transform.worldToLocalMatrix; set { } }
        public Matrix4x4 cameraToWorldMatrix => worldToCameraMatrix.inverse;
        /// <summary>
        /// Always zero, whereas Unity reports the camera's velocity.
        /// </summary>
        public Vector3 velocity => Vector3.zero;

        float aspectOverride = -1;
        public float aspect { get => aspectOverride > 0 ? aspectOverride : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1); set => aspectOverride = value; }
        public void ResetAspect() => aspectOverride = -1;
        public void ResetProjectionMatrix() { }
        public void ResetWorldToCameraMatrix() { }
        int TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        int TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;
        public Rect pixelRect { get => new Rect(rect.x * TargetWidth, rect.y * TargetHeight, rect.width * TargetWidth, rect.height * TargetHeight); set => rect = new Rect(value.x / TargetWidth, value.y / TargetHeight, value.width / TargetWidth, value.height / TargetHeight); }
        public int pixelWidth => (int)pixelRect.width;
        public int pixelHeight => (int)pixelRect.height;
        public int scaledPixelWidth => pixelWidth;
        public int scaledPixelHeight => pixelHeight;

        // Half extents of the view at one unit of depth (perspective) or absolute (orthographic).
        Vector2 HalfExtents
        {
            get
            {
                float h = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
                return new Vector2(h * aspect, h);
            }
        }
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var e = HalfExtents;
            float scale = orthographic ? 1 : (local.z == 0 ? 1e-6f : local.z);
            return new Vector3(0.5f + local.x / (scale * e.x) * 0.5f, 0.5f + local.y / (scale * e.y) * 0.5f, local.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var e = HalfExtents;
            float scale = orthographic ? 1 : position.z;
            var local = new Vector3((position.x - 0.5f) * 2 * e.x * scale, (position.y - 0.5f) * 2 * e.y * scale, position.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ViewportToScreenPoint(Vector3 position) { var r = pixelRect; return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z); }
        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var r = pixelRect;
            return new Vector3(r.width == 0 ? 0 : (position.x - r.x) / r.width, r.height == 0 ? 0 : (position.y - r.y) / r.height, position.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => ViewportToWorldPoint(ScreenToViewportPoint(position));
        public Ray ViewportPointToRay(Vector3 position)
        {
            if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane)), transform.forward);
            var origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            return new Ray(origin, (origin - transform.position).normalized);
        }
        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
        public void CalculateFrustumCorners(Rect viewport, float z, MonoOrStereoscopicEye eye, Vector3[] outCorners)
        {
            var e = HalfExtents;
            float s = orthographic ? 1 : z;
            var xs = new[] { viewport.xMin, viewport.xMin, viewport.xMax, viewport.xMax };
            var ys = new[] { viewport.yMin, viewport.yMax, viewport.yMax, viewport.yMin };
            for (int i = 0; i < 4 && i < outCorners.Length; i++) outCorners[i] = new Vector3((xs[i] - 0.5f) * 2 * e.x * s, (ys[i] - 0.5f) * 2 * e.y * s, z);
        }
        /// <summary>
        /// These render calls do nothing here, whereas Unity draws the view or changes the shaders
        /// it renders with.
        /// </summary>
        public void Render() { }
        public void RenderWithShader(Shader shader, string replacementTag) { }
        public void SetReplacementShader(Shader shader, string replacementTag) { }
        public void ResetReplacementShader() { }
        /// <summary>
        /// Copies only these settings and the transform, leaving others such as allowHDR,
        /// renderingPath, depthTextureMode and a set aspect unchanged, whereas Unity copies all
        /// camera settings.
        /// </summary>
        public void CopyFrom(Camera other)
        {
            fieldOfView = other.fieldOfView; orthographic = other.orthographic; orthographicSize = other.orthographicSize; nearClipPlane = other.nearClipPlane;
            farClipPlane = other.farClipPlane; depth = other.depth; cullingMask = other.cullingMask; clearFlags = other.clearFlags; backgroundColor = other.backgroundColor;
            rect = other.rect; targetTexture = other.targetTexture; transform.position = other.transform.position; transform.rotation = other.transform.rotation;
        }
    }
}

namespace UnityEngine
{
    public static class GeometryUtility
    {
        // Unity's order: left, right, bottom, top, near, far; normals point into the frustum.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            var planes = new Plane[6];
            CalculateFrustumPlanes(camera, planes);
            return planes;
        }
        public static void CalculateFrustumPlanes(Camera camera, Plane[] planes)
        {
            float n = camera.nearClipPlane, f = camera.farClipPlane;
            Vector3 N(float x, float y) => camera.ViewportToWorldPoint(new Vector3(x, y, n));
            Vector3 F(float x, float y) => camera.ViewportToWorldPoint(new Vector3(x, y, f));
            var center = (N(0.5f, 0.5f) + F(0.5f, 0.5f)) * 0.5f;
            Plane P(Vector3 a, Vector3 b, Vector3 c) { var p = new Plane(a, b, c); return p.GetDistanceToPoint(center) < 0 ? p.flipped : p; }
            planes[0] = P(N(0, 0), N(0, 1), F(0, 0));
            planes[1] = P(N(1, 0), N(1, 1), F(1, 0));
            planes[2] = P(N(0, 0), N(1, 0), F(0, 0));
            planes[3] = P(N(0, 1), N(1, 1), F(0, 1));
            planes[4] = P(N(0, 0), N(1, 0), N(0, 1));
            planes[5] = P(F(0, 0), F(1, 0), F(0, 1));
        }
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            foreach (var p in planes)
            {
                var e = bounds.extents;
                float r = e.x * Mathf.Abs(p.normal.x) + e.y * Mathf.Abs(p.normal.y) + e.z * Mathf.Abs(p.normal.z);
                if (p.GetDistanceToPoint(bounds.center) < -r) return false;
            }
            return true;
        }
        public static Bounds CalculateBounds(Vector3[] positions, Matrix4x4 transform)
        {
            if (positions == null || positions.Length == 0) return new Bounds();
            var b = new Bounds(transform.MultiplyPoint3x4(positions[0]), Vector3.zero);
            foreach (var v in positions) b.Encapsulate(transform.MultiplyPoint3x4(v));
            return b;
        }
    }
}
