// Stand-in for UnityEngine.Video: VideoClip holds its values.
namespace UnityEngine.Video
{
    public sealed class VideoClip : Object
    {
        /// <summary>
        /// Settable in this stub with frameRate starting at 30, unlike Unity, where these are
        /// read-only and come from the imported clip.
        /// </summary>
        public double length { get; set; }
        public ulong frameCount { get; set; }
        public double frameRate { get; set; } = 30;
        public uint width { get; set; }
        public uint height { get; set; }
        public string originalPath { get; set; } = "";
        public ushort audioTrackCount { get; set; }
    }
}
