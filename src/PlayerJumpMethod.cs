/*
 * Base for one way of performing a jump. Each subclass is bound to its owning JumpState, must
 * implement onEnter and onExit, and may override the per-frame, physics, late, animator-move and
 * gizmo hooks, which do nothing by default.
 */
using UnityEngine;

[System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1204:StaticElementsMustAppearBeforeInstanceElements", Justification = "Reviewed. Suppression is OK here.")]
public abstract class PlayerJumpMethod
{
    public enum JumpStep
    {
        None,
        Prepare,
        UpOnAir,
        DownOnAir,
        Land,
        StartAdjustRot,
        OnAir,
    }

    protected JumpState mState;
    protected JumpStep mJumpStep { get; set; }
    
    public abstract void onEnter();
    public abstract void onExit();

    public virtual void onUpdate() { }
    public virtual void onFixedUpdate() { }
    public virtual void onLateUpdate() { }
    public virtual void onAnimatorMove() { }
    
    public PlayerJumpMethod(JumpState state)
    {
        mState = state;
    }
    
    /// <summary>
    /// Restarts the sequence at Prepare rather than None; subclasses may override this.
    /// </summary>
    public virtual void resetJumpStep()
    {
        mJumpStep = JumpStep.Prepare;
    }

    public virtual void onDrawGizmos() { }
}
