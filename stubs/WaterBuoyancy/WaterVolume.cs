// Stand-in for the Water Buoyancy plug-in (WaterBuoyancy.WaterVolume): a flat water volume whose surface lies at
// its transform's height; no buoyancy forces are simulated.
using UnityEngine;

namespace WaterBuoyancy
{
    public class WaterVolume : MonoBehaviour
    {
        public float GetWaterLevel(Vector3 position) => transform.position.y;
    }
}
