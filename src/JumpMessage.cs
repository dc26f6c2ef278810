/*
 * Holds one pending jump request: the jump type, whether it may be interrupted, and an optional
 * target position and orientation. Each use call overwrites all four values, so leaving out a
 * target clears any target left by an earlier request; the two wrapper methods only fix the
 * interrupt flag. canInterrupt starts true, and SetCanInterruptTrue reopens it after a
 * non-interruptible request. OnPostJumpEnd is a callback that DoOnPostJumpEnd fires.
 */
using UnityEngine;

[System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1201:Elements should appear in the correct order", Justification = "Reviewed. Suppression is OK here.")]
public class JumpMessage
{
    public System.Action OnPostJumpEnd;
    
    private bool mCanInterrupt = true;
    /// <summary>
    /// JumpType.Null is the value before any request has been made.
    /// </summary>
    private JumpState.JumpType mNeedJumpType = JumpState.JumpType.Null;
    
    public bool canInterrupt
    {
        get
        {
            return mCanInterrupt;
        }
    }

    public JumpState.JumpType needJumpType
    {
        get
        {
            return mNeedJumpType;
        }
    }

    public Vector3 jumpTargetPosition { get; private set; }
    public Quaternion jumpTargetOrientation { get; private set; }

    public void useWithCanInterrupt(JumpState.JumpType needJumpType, Vector3? targetPosition = null, Quaternion? targetOrientation = null)
    {
        use(needJumpType, true, targetPosition, targetOrientation);
    }

    public void useWithCannotInterrupt(JumpState.JumpType needJumpType, Vector3? targetPosition = null, Quaternion? targetOrientation = null)
    {
        use(needJumpType, false, targetPosition, targetOrientation);
    }

    public void use(JumpState.JumpType needJumpType, 
        bool canInterrupt, 
        Vector3? targetPosition = null, 
        Quaternion? targetOrientation = null)
    {
        mCanInterrupt = canInterrupt;
        mNeedJumpType = needJumpType;

        if (targetPosition.HasValue)
        {
            jumpTargetPosition = targetPosition.Value;
        }
        else
        {
            jumpTargetPosition = Vector3.zero;
        }
        if (targetOrientation.HasValue)
        {
            jumpTargetOrientation = targetOrientation.Value;
        }
        else
        {
            // default(Quaternion) has all four components zero, unlike Quaternion.identity; it is
            // the reset value whenever no orientation is given.
            jumpTargetOrientation = default(Quaternion);
        }
    }
    
    public void SetCanInterruptTrue()
    {
        mCanInterrupt = true;
    }

    public void DoOnPostJumpEnd()
    {
        // Does nothing when no callback is assigned.
        if (OnPostJumpEnd != null)
        {
            OnPostJumpEnd();
        }
    }
}
