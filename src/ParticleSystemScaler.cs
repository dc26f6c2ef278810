using UnityEngine;

[ExecuteInEditMode]
public class ParticleSystemScaler : MonoBehaviour {
    public float particlesScale = 1;
    private float oldScale;
    // Use this for initialization
    void Start () {

        // Records the starting scale in oldScale.
        oldScale = particlesScale;
    }

    // Update is called once per frame
    void Update () {



    }
}
