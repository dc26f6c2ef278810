/*
 * Marks with a scene point light, each physics step, where the player's detectors find an edge.
 * When exactly one of the first two Side detectors hits and front1 hits, the light sits 0.1 off
 * the front hit surface. Otherwise it floats 0.5 ahead of the up1 detector.
 */
using UnityEngine;
using System.Collections.Generic;


public class TestDetector : MonoBehaviour
{

    private DetectorSet detSet;
    private DetectorPhysics detUp;
    private List<DetectorPhysics> sideDets;

    private int hashFront1 = DetectorSet.StringToHash("front1");

    GameObject mlight;

    // Use this for initialization
    void Start() {
        mlight = GameObject.Find("Point light");
        var player = GameObject.Find("Player");
        detSet = player.GetComponentInChildren<DetectorSet>();
        sideDets = detSet.getDetectorsByGroupName("Side");
        detUp = detSet.getDetector(DetectorSet.StringToHash("up1"));
    }
	
	void FixedUpdate () {


        var bDetPos = false;
        //logic for front found edge or climbing edge position
        var _detFront1 = detSet.getDetector(hashFront1);
        // ^ binds tighter than &&, so front1 is queried, with true, only when the two side results
        // differ.
        if (sideDets[0].detect(false) ^ sideDets[1].detect(false) && _detFront1.detect(true))
        {
            mlight.transform.position = _detFront1.hitInfo.point + _detFront1.hitInfo.normal * 0.1f;
            bDetPos = true;
        }

        //move the Point Light position(qte position) if not found position
        if (!bDetPos)
        {
            mlight.transform.position = detUp.transform.position + detUp.transform.forward * 0.5f;
        }

    }


}
