/*
 * Each frame, passes the position of the object found by name at start to this renderer's material
 * as _InputPos, with w set to zero.
 */
using UnityEngine;

public class VegetationInteractiveDetector : MonoBehaviour
{
    public GameObject player;
    private Material mat;

    private void Start()
    {
        player = GameObject.Find("SkyWalker");
        mat = GetComponent<Renderer>().material;
    }

    private void Update()
    {
        Vector4 playerPos = new Vector4(player.transform.position.x, player.transform.position.y, player.transform.position.z, 0);
        mat.SetVector("_InputPos", playerPos);
    }
}
