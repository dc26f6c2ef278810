using UnityEngine;

public class DestoryGameodject : MonoBehaviour {
    public float during;
	// Use this for initialization
	void Start () {

        // Destroys this object after during seconds; 0 destroys it at the end of the current
        // frame.
        Destroy(gameObject, during);
    }

    // Update is called once per frame
    void Update () {

    }
}
