/*
 * Holds one pending climbable object with its type and jump direction; regsiter fills it and
 * raises hasRegister, and reading it back clears it.
 */
using UnityEngine;

public class ClimbableObjectMessage {
    bool mHasRegister = false;
    public bool hasRegister {
        get { return mHasRegister; }
    }

    ClimbableObject climbableObject {
        get;
        set;
    }

    public ClimbableObjectType climbableObjectType {
        get;
        private set;
    }

    public JumpFromDirection climbJumpDirection {
        get;
        set;
    }

    public void regsiter(ClimbableObjectType type, ClimbableObject climableObject, JumpFromDirection climbJumpDirection) {
        mHasRegister = true;
        climbableObjectType = type;
        this.climbableObject = climableObject;
        this.climbJumpDirection = climbJumpDirection;
    }

    public T getClimbableObject<T>() where T : ClimbableObject {
        // A wrong T yields null, yet the stored object is dropped anyway; the type and direction
        // survive the clear.
        T retObj = climbableObject as T;
        clear();
        return retObj;
    }

    void clear() {
        mHasRegister = false;
        climbableObject = null;
    }
}
