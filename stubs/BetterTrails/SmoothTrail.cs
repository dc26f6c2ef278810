// Stand-in for Better Trails (PigeonCoopToolkit.Effects.Trails, trail effect plug-in): a trail that holds whether
// it emits; nothing is drawn.
using UnityEngine;

namespace PigeonCoopToolkit.Effects.Trails
{
    public abstract class TrailRenderer_Base : MonoBehaviour
    {
        public bool Emit;
    }

    public class SmoothTrail : TrailRenderer_Base { }
}
