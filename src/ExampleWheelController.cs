/*
 * Spins a Rigidbody wheel about its local x axis with the Up and Down arrow keys, and passes a
 * value derived from its spin to a shader property on an optional renderer.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
#pragma warning disable 649
    public float acceleration;
    public Renderer motionVectorRenderer;
#pragma warning restore 649

    private Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises the angular speed cap to 100, the same figure the motion value below divides by.
        m_Rigidbody.maxAngularVelocity = 100f;
    }

    void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(-1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }
        else if (Input.GetKey(KeyCode.DownArrow))
        {
            m_Rigidbody.AddRelativeTorque(new Vector3(1f * acceleration, 0f, 0f), ForceMode.Acceleration);
        }

        // Set a cheap fake motion vector to match actual movement
        float motionVector = -m_Rigidbody.angularVelocity.x / 100f;
        if ((bool)motionVectorRenderer)
        {
            // For example, an angular velocity x of -50 gives 0.5, which is clamped to 0.25.
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(motionVector, -0.25f, 0.25f));
        }
    }


    static class Uniforms
    {
        /// <summary>
        /// The property ID is looked up once and reused every frame.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
