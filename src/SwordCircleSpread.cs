/*
 * Expanding ring effect: each fixed step scales up by 25 per second on each axis and drives _Dead
 * from 1 toward 0 along the curve, until the x scale reaches 10. Enabling also calls
 * ShowModelDisappear.Disapperar. At the end it disables PositionUpdate and moves itself away.
 * After 2.5 s it restores AimPoint and itself under Parent, re-enables PositionUpdate and zeroes
 * its scale. It then passes Parent to its pool's FastDestroy and deactivates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SwordCircleSpread : MonoBehaviour
{
    [SerializeField]
    private ShowModelDisappear ShowModelDisappear = null;
    [SerializeField]
    private PositionUpdate PositionUpdate = null;
    [SerializeField]
    private Renderer Renderer = null;
    [SerializeField]
    private Transform AimPoint = null;
    [SerializeField]
    private Transform Parent = null;
    private readonly string FLOAT_DEAD = "_Dead";
    private bool mHasEnd = false;
    private Vector3 vector3 = new Vector3(25, 25, 25);
    private AnimationCurve curve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));

    private void OnEnable()
    {

        ShowModelDisappear.Disapperar();
        mHasEnd = false;
    }

    private void FixedUpdate()
    {
        if (mHasEnd)
        {
            return;
        }

        var x = transform.localScale.x;
        float weight = x / 10;
        var valve = curve.Evaluate(weight);
        Renderer.materials[0].SetFloat(FLOAT_DEAD, valve);
        if (transform.localScale.x >= 10f)
        {
            mHasEnd = true;
            // PositionUpdate stays off from here until the coroutine has restored the transforms.
            PositionUpdate.enabled = false;
            transform.localPosition = new Vector3(10000, 10000, 10000);
            Renderer.materials[0].SetFloat(FLOAT_DEAD, 1);
            StartCoroutine(testCoroutine());
            return;
        }
        transform.localScale += vector3 * Time.fixedDeltaTime;
    }

    IEnumerator testCoroutine()
    {
        yield return new WaitForSeconds(2.5f);
        AimPoint.parent = Parent;
        AimPoint.localPosition = Vector3.zero;
        AimPoint.localRotation = Quaternion.identity;
        // AimPoint and this object are back under Parent before Parent is handed to FastDestroy.
        transform.parent = Parent;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        PositionUpdate.enabled = true;
        // Zeroing the scale matters because OnEnable does not reset it, and growth starts from the
        // current scale.
        transform.localScale = Vector3.zero;
        Const.getPool(Parent.gameObject).FastDestroy(Parent.gameObject);
        transform.gameObject.SetActive(false);

    }
}
