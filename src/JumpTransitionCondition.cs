/*
 * Tells whether the jump may give way to another state. It is always false while the shared
 * JumpState.JumpMessage forbids interruption; otherwise it returns one of two injected checks,
 * chosen by whether the climbable object message is registered.
 */
using System;

public class JumpTransitionCondition {
	private Func<bool> mCheckTypeInClimbableObjMsg;
    private Func<bool> mCheckJumpToOtherState;
	
	public JumpTransitionCondition (Func<bool> checkTypeInClimbableObjMsg, Func<bool> checkJumpToOtherState)
	{
		mCheckTypeInClimbableObjMsg = checkTypeInClimbableObjMsg;
        mCheckJumpToOtherState = checkJumpToOtherState;
    }
	
	public bool check()
	{
        if (JumpState.JumpMessage.canInterrupt) 
		{
			if (PlayerConst.climbableObjectMessage.hasRegister == true) {
				return mCheckTypeInClimbableObjMsg();
			}
			else {
                return mCheckJumpToOtherState();
			}
		}
		return false;
	}
}
