/*
 * Logs the name of Rewired player 0's most recently used controller whenever it changes; a null
 * controller, as before any input, is stored but not logged.
 */
using UnityEngine;

public class RewiredTest : MonoBehaviour {


    Rewired.Player player;
    Rewired.Controller controller;
    // Use this for initialization
    void Start () {
        player = Rewired.ReInput.players.GetPlayer(0);
    }
	
	// Update is called once per frame
	void Update () {
        if (controller != player.controllers.GetLastActiveController())
        {
            controller = player.controllers.GetLastActiveController();
            if (controller != null)
            {
                Debug.Log("controller name=" + controller.name);

            }
        }
	}
}
