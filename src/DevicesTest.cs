/*
 * Checks the testSwitchPillar field every frame so it can be reassigned while running: aiming
 * stops on the old pillar and starts on the new one, once per change.
 */
using UnityEngine;

public class DevicesTest : MonoBehaviour {

    public GameObject testSwitchPillar;
    GameObject lastPillar;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (lastPillar != testSwitchPillar)
        {
            if (lastPillar != null)
            {
                lastPillar.GetComponent<SwitchPillar>().stopAim();
            }
            if (testSwitchPillar != null)
            {
                testSwitchPillar.GetComponent<SwitchPillar>().startAim();
            }
            lastPillar = testSwitchPillar;
        }
	}
}
