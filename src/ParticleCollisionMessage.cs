using UnityEngine;
using System.Collections;

public class ParticleCollisionMessage : MonoBehaviour
{
    public static bool IsActive = true;

    public PlayMakerFSM fsm;
    private float waitEnd;
    public static IEnumerator wait()
    {
        yield return new WaitForSeconds(1f);
        IsActive = true;
    }
    private void OnParticleCollision()
    {
        if(IsActive)
        {
            // IsActive is static, so one hit blocks every instance until the coroutine sets it
            // back one second later, or until this instance is disabled.
            IsActive = false;
            fsm.SendEvent("碰到火环");
        }
        StartCoroutine(wait());
        waitEnd = Time.time + 1f;
        
    }

    // Disabling stops this instance's wait, so a block that wait would still lift is lifted now.
    private void OnDisable()
    {
        if (Time.time < waitEnd)
        {
            IsActive = true;
        }
    }
}
