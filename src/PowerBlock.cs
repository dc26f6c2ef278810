using UnityEngine;

/// <summary>
/// Receives the running flag while a pillar moves it; the hook does nothing yet.
/// </summary>
public class PowerBlock : MonoBehaviour, ISwitchable
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    #region ISwitchable members

    public void transmitSwitchable(bool running)
    {
    }

    #endregion
}
