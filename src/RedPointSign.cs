using UnityEngine;
using MELVILIX;

/// <summary>
/// Only a marker component that AllRedPoints collects.
/// </summary>
public class RedPointSign : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
