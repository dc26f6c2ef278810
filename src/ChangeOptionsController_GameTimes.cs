/*
 * Sets OptionsController_Game.times to 1 while this component is enabled and to 0 otherwise.
 */
using UnityEngine;

public class ChangeOptionsController_GameTimes : MonoBehaviour
{
    void OnEnable()
    {
        OptionsController_Game.times = 1;
    }

    void OnDisable()
    {
        OptionsController_Game.times = 0;
    }
}
