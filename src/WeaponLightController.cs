/*
 * Drives a weapon's point light, a RadialBlur on a shadow camera and a smoke particle system from
 * the distance between this object and the smoke emitter, measured against the light's range. Near
 * the edge of that range everything is stopped. Inside it, the light flickers randomly, the blur
 * follows the flicker and a fade curve, and the smoke particles are pushed.
 */
using UnityEngine;

public class WeaponLightController : MonoBehaviour
{
    [Tooltip("武器点光源")]
    public Light pointLight;
    [Tooltip("点光源发光强度抖动范围")]
    public Vector2 lightRandomRange;
    [Tooltip("暗影摄像机")]
    public Camera shadowShaftCamera;
    [Tooltip("冒烟粒子")]
    public ParticleSystem smookParticle;
    [Tooltip("淡出曲线，距离根据点光源范围反向插值计算")]
    public AnimationCurve fadeCurve;
    [Tooltip("暗影抖动强度倍数，这个用来值乘以发光强度")]
    public float shadowIntensity=1;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Turns off CopyFromRT found on the camera or its parents, hides the blur by zeroing its alpha
    /// and stops the smoke.
    /// </summary>
    void StopAll()
    {
        shadowShaftCamera.GetComponentInParent<CopyFromRT>().enabled = false;
        shadowShaftCamera.GetComponent<RadialBlur>().color.a = 0;
        smookParticle.Stop();
    }

    private void OnDisable()
    {
        StopAll();
    }

    // Update is called once per frame
    void Update()
    {
        var distanceVector= (transform.position - smookParticle.transform.position);
        var distance = distanceVector.magnitude;
        // InverseLerp clamps to 0–1: with range 10 and distance 5 the value is 0.5, and any
        // distance of 10 or more gives 1.
        var lerpValue=  Mathf.InverseLerp(0, pointLight.range, distance);
        Debug.Log(lerpValue);
        if (lerpValue > 0.99f)
        {
            StopAll();
            return;
        }
        else
        {
            // Restarts only when the smoke is stopped, re-enabling CopyFromRT. The blur alpha is
            // restored a few lines below.
            if (smookParticle.isStopped)
            {
                shadowShaftCamera.GetComponentInParent<CopyFromRT>().enabled = true;
                smookParticle.Play();
            }
        }
        var value = UnityEngine.Random.Range(lightRandomRange.x, lightRandomRange.y);
        pointLight.intensity = value;
        // Blur radius follows the random intensity, scaled by shadowIntensity.
        shadowShaftCamera.GetComponent<RadialBlur>().sunShaftBlurRadius = value*shadowIntensity;
        // Nearer objects give a larger 1 - lerpValue, which is fed into fadeCurve.
        shadowShaftCamera.GetComponent<RadialBlur>().color.a = fadeCurve.Evaluate(1-lerpValue);


        // The buffer is sized to the live particle count each frame. Only the count actually
        // returned is written back.
        var particles = new ParticleSystem.Particle[smookParticle.particleCount];
        int count = smookParticle.GetParticles(particles);
        for (int i = 0;i < count;i++)
        {
            // Points each particle away from this object, along smoke minus this. Speed is 2 once
            // the distance is 1 or more, and twice the distance below that: at 0.5 apart the speed
            // is 1.
            particles[i].velocity = Vector3.ClampMagnitude((transform.position - smookParticle.transform.position), 1) * -2;
        }
        smookParticle.SetParticles(particles, count);
    }
}
