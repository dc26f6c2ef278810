using UnityEngine;
using System.Collections;

public class ParticleCollisionMessage : MonoBehaviour
{
    public static bool IsActive = true;

    public PlayMakerFSM fsm;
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
            // back one second later.
            IsActive = false;
            fsm.SendEvent("碰到火环");
        }
        StartCoroutine(wait());
        
    }
}
