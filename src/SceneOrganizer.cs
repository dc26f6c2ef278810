/*
 * Spreads a chapter scene's start-up over several frames. Awake deactivates each listed object
 * except nulls and its own GameObject, and Start registers with the scene director. Update then
 * reactivates one entry per frame, and activePercentage reports the fraction handled. On the frame
 * after the last entry, isAllActive turns true, the frame rate is locked and
 * TouchManager.ShowWhiteBossControlUI(false) is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneOrganizer : MonoBehaviour {

    public List<GameObject> disabledGos = new List<GameObject>();

    public bool isAllActive { get; private set; }
    public float activePercentage { get; private set; }

    private int idxActivate;

	private void Awake() {
        Debug.Log("Scene Awake " + System.DateTime.Now.ToString("mm:ss ffffff"));
        foreach (GameObject go in disabledGos)
        {
            if (go != null && go != gameObject)
            {
                go.SetActive(false);
            }
        }
	}

    // Use this for initialization
    void Start () {
        Debug.Log("Scene Started " + System.DateTime.Now.ToString("mm:ss ffffff"));
        Const.director.addOrganizer(this);
        HardInputManager.instance.isUIScene = false;
	}

    void Update()
    {
        if (!isAllActive)
        {
            if (idxActivate < disabledGos.Count)
            {
                if (disabledGos[idxActivate] != null)
                {
                    disabledGos[idxActivate].SetActive(true);


                    Debug.Log("Scene Update " + disabledGos[idxActivate].name + " at " + System.DateTime.Now.ToString("mm:ss ffffff"));
                }
                idxActivate++;
                // With four entries this reads 0.25, 0.5, 0.75 and 1. Null entries still count,
                // and an empty list leaves it at 0 while isAllActive turns true on the first
                // Update.
                activePercentage = (float)idxActivate / (float)disabledGos.Count;
            }
            else
            { 
                isAllActive = true;
                PlatformSettings.instance.lockFPS();
                TouchManager.ShowWhiteBossControlUI(false);
            }
        }

    }



}
