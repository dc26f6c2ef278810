/*
 * Exposes an inspector-assigned AnimationCurve and returns its value at a given time.
 */
using UnityEngine;

public class AnimationCurveHelper : MonoBehaviour
{
    public AnimationCurve curve;

    public float SampleAt(float time)
    {
        return curve.Evaluate (time);
    }
}
