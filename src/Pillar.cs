/*
 * Base post that holds an object at its core child and links, through destPillar, to the
 * SwitchPillar that took it; Start creates a core three units up if none is assigned.
 */
using UnityEngine;

public class Pillar : MonoBehaviour
{
    public GameObject core;
    [HideInInspector]
    public bool hasObject = false;
    public SwitchPillar destPillar;
    public float coreRadius = 0.3f;

    public bool switching { get; protected set; }

    protected virtual void Start()
    {
        if (core == null)
        {
            core = new GameObject("core");
            core.transform.parent = transform;
            core.transform.localPosition = Vector3.up * 3;
            core.transform.localRotation = Quaternion.identity;
        }
    }

    void Update()
    {
    }
}
