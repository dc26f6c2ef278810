using UnityEngine;

/// <summary>
/// Debug button that hands the target to GameUI.enter.
/// </summary>
public class DeviceHintTest : MonoBehaviour {

    public MonoBehaviour target;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}


    void OnGUI()
    {
        if (GUILayout.Button("Enter"))
        {
            GameUI.enter(target);
        }
    }

}
