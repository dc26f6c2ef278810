// Stand-in for Unity Standard Assets' water (UnityStandardAssets.Water.WaterBase): the component src's own
// Displace and GerstnerDisplace require; it draws nothing.
using UnityEngine;

namespace UnityStandardAssets.Water
{
    public class WaterBase : MonoBehaviour { }
}
