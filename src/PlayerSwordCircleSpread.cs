/*
 * Expanding ring effect: each fixed step grows the local scale and drives the material's _Dead
 * value from 1 down to 0 along a curve. When the x scale reaches 10, it sets _Dead to 1 and moves
 * the object away. It resets and deactivates the object 1.8 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerSwordCircleSpread : MonoBehaviour
{
    [SerializeField]
    private Renderer Renderer = null;
    private readonly string FLOAT_DEAD = "_Dead";
    private bool mHasEnd = false;
    /// <summary>
    /// Growth per second on each axis. With a fixed step of 0.02 s, the scale grows 0.5 per step
    /// and goes from 0 to 10 in 20 steps.
    /// </summary>
    private Vector3 vector3 = new Vector3(25, 25, 25);
    private AnimationCurve curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));

    private void OnEnable()
    {
        mHasEnd = false;

        Const.playerGlobalVariableAgent.ShowModel.center = new Vector3(10000, 10000, 10000);
    }

    private void FixedUpdate()
    {
        if (mHasEnd)
        {
            return;
        }

        var x = transform.localScale.x;
        // Example: x = 5 gives a weight of 0.5 and, since both keys are flat, a curve value of
        // 0.5.
        float weight = x / 10;
        var valve = curve.Evaluate(weight);
        Renderer.materials[0].SetFloat(FLOAT_DEAD, valve);
        if (transform.localScale.x >= 10f)
        {
            mHasEnd = true;
            transform.localPosition = new Vector3(10000, 10000, 10000);
            Renderer.materials[0].SetFloat(FLOAT_DEAD, 1);
            StartCoroutine(testCoroutine());
            return;
        }
        transform.localScale += vector3 * Time.fixedDeltaTime;
    }

    IEnumerator testCoroutine()
    {
        yield return new WaitForSeconds(1.8f);
        // The scale goes back to zero here because OnEnable does not reset it.
        transform.localScale = Vector3.zero;
        transform.localPosition = new Vector3(0, 0.8f, 0);
        transform.gameObject.SetActive(false);
    }
}
