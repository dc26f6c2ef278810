using UnityEngine;

namespace EIU
{
    /// <summary>
    /// The "press a key" dialog of the controls menu; EIU_ControlsMenu shows it while it waits for a key.
    /// </summary>
    public class EIU_RebindButton : MonoBehaviour
    {
    }
}
