/*
 * Spawns a configured effect prefab by index at its parent's position, then attaches it to that
 * parent.
 */
using UnityEngine;

public class PlayEffectEvent : MonoBehaviour {
    public PlayerEffectParam[] effectParams;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void PlayEffect(int idx)
    {
        // Only indexes past the end are ignored. A negative index goes on to the array access.
        if(idx>= effectParams.Length)
        {
            return;
        }
        var param = effectParams[idx];
        var effect =Instantiate(param.effect, param.parent.position, Quaternion.identity) as GameObject;
        // The effect is parented after spawning, so it keeps its world position and identity
        // rotation and then moves with the parent.
        effect.transform.parent = param.parent;
    }
}

/// <summary>
/// Serializable so that effectParams entries can be edited in the inspector.
/// </summary>
[System.Serializable]
public class PlayerEffectParam
{
    public Transform parent;
    public GameObject effect;
}
