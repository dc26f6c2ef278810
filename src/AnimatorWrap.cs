/*
 * Resets every trigger named in the array on the serialized Animator, so one call clears several
 * triggers.
 */
using UnityEngine;

public class AnimatorWrap : MonoBehaviour
{
    [SerializeField]
    Animator animator;

    public void ResetTrigger(string[] triggerNames)
    {
        foreach (var name in triggerNames)
        {
            animator.ResetTrigger(name);
        }
    }
    
}
