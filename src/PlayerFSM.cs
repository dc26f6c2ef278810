/*
 * Turns gamepad input into Animator parameters for a character. Every physics step, GetInput
 * copies stick, trigger and button state from HardInputManager into fields. The move direction is
 * the left stick mapped onto the camera's flattened forward and right vectors. UpdateAnimator
 * needs Start to have cached the Animator and main camera. It runs StartMoving and then stores the
 * input magnitude, so the next call can find the frame where input rises from rest.
 */
using UnityEngine;

public class PlayerFSM : MonoBehaviour
{
    private float InputLeftStickX;
    private float InputLeftStickY;
    private float InputRightTrigger;
    private bool InputAButtonDown;
    private bool InputBButtonDown;
    private bool InputXButtonDown;
    private bool InputYButtonDown;
    private bool InputRightBumperButton;
    private bool InputXButtonIncessant;


    private Animator animator;
    private Transform cameraTransform;

    // Use this for initialization
    void Start ()
    {
        animator = GetComponentInChildren<Animator>();
        cameraTransform = GameObject.FindGameObjectWithTag("MainCamera").transform;
    }
	
	// Update is called once per frame
	void Update ()
    {
	    
	}

    private void FixedUpdate()
    {
        
        GetInput();
    }

    private void GetInput()
    {
        
            InputLeftStickX = HardInputManager.instance.getAxis("LeftStickXAxis");
            InputLeftStickY = HardInputManager.instance.getAxis("LeftStickYAxis");
            InputRightTrigger = HardInputManager.instance.getAxis("RightTriggerAxis");
            InputRightBumperButton = HardInputManager.instance.getKey("RightBumperButton");
            InputAButtonDown = HardInputManager.instance.getKeyDown("AButton");
            InputBButtonDown = HardInputManager.instance.getKeyDown("BButton");
            InputXButtonDown = HardInputManager.instance.getKeyDown("XButton");
            InputYButtonDown = HardInputManager.instance.getKeyDown("YButton");
            InputXButtonIncessant = HardInputManager.instance.getKey("XButton");
    }
    /// <summary>
    /// Input magnitude from the previous UpdateAnimator call; StartMoving treats values below 0.1
    /// as being at rest.
    /// </summary>
    private float m_LastInputValue;
    public void UpdateAnimator()
    {
        StartMoving();
        m_LastInputValue = GetInputDirection().magnitude;
    }
    private Vector3 GetInputDirection()
    {
        // Zeroing Y and renormalising stops camera pitch from shrinking or tilting the move
        // direction; with the stick fully forward and right the result has length about 1.41.
        Vector3 camForward = Vector3.Scale(cameraTransform.forward, new Vector3(1, 0, 1)).normalized;
        Vector3 camRight = Vector3.Scale(cameraTransform.right, new Vector3(1, 0, 1)).normalized;
        return camForward * InputLeftStickY + camRight * InputLeftStickX;
    }
    private void IdleInit()
    {

        // The integer overload excludes the upper bound, so this picks 0 or 1, giving IdleLeg -1
        // or 1 with equal odds.
        int leg = UnityEngine.Random.Range(0, 2);
        if (leg == 0)
        {
            animator.SetFloat("IdleLeg", -1);
        }
        else
        {
            animator.SetFloat("IdleLeg", 1);
        }
    }

    private float ratio;
    private void StartMoving()
    {
        var curInfo = animator.GetCurrentAnimatorStateInfo(0);
        // The turn setup runs only on the frame input rises from below 0.1 to at least 0.1 while
        // layer 0 is in the Idle state.
        if (curInfo.IsName("Idle") && m_LastInputValue < 0.1f)
        {
            if (GetInputDirection().magnitude >= 0.1f)
            {
                animator.SetFloat("MoveLeg", animator.GetFloat("IdleLeg"));
                animator.SetFloat("TurnLeg", animator.GetFloat("IdleLeg"));
                // Maps the angle between facing and input onto 0..1; an input 90 degrees away
                // gives 0.5.
                ratio = Vector3.Angle(GetInputDirection(), transform.forward) / 180.0f;

                if (ratio <= 0.15f)
                {
                    ratio = 0;
                }
                else
                {
                    // The Y of forward cross input is negative when the input lies to the
                    // character's left, so left turns get a negative TurnInPlace.
                    var cross = Vector3.Cross(transform.forward, GetInputDirection());
                    if (cross.y < 0)
                    {
                        animator.SetFloat("TurnInPlace", -ratio);
                    }
                    else
                    {
                        animator.SetFloat("TurnInPlace", ratio);
                    }
                    animator.SetBool("Turn", true);
                }
            }
        }

        if (GetInputDirection().magnitude >= 0.1f)
        {
            animator.SetBool("IsMoving", true);
        }
        else
        {
            animator.SetBool("IsMoving", false);
        }


        Vector3 vec = GetInputDirection();
        if (vec.magnitude > 1)
        {
            vec.Normalize();
        }
        // Clamping the length to 1 keeps TurnSpeed within 1..2; a half-pushed stick gives 1.5.
        animator.SetFloat("TurnSpeed", vec.magnitude * 1 + 1);
    }
}
