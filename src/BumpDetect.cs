/*
 * Handles OnCollisionStay with an empty body, so collisions here do nothing.
 */
using UnityEngine;

public class BumpDetect : MonoBehaviour
{

    private void OnCollisionStay(Collision collision)
    {
    }
}
