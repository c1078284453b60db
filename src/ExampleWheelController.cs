/*
 * Spins a rigidbody about its local X axis while the up or down arrow is held, and feeds the
 * resulting spin to a material's _MotionAmount property.
 */
using UnityEngine;

public class ExampleWheelController : MonoBehaviour
{
    public float acceleration;
    public Renderer motionVectorRenderer;
    private Rigidbody m_Rigidbody;

    void Start()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        // Raises the angular speed cap so the wheel can keep accelerating to a high spin.
        m_Rigidbody.maxAngularVelocity = 100;
    }

    void Update()
    {
        // Add torque using AddRelativeTorque.
        if (Input.GetKey(KeyCode.UpArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(-1 * acceleration, 0, 0), ForceMode.Acceleration);
        else if (Input.GetKey(KeyCode.DownArrow))
            m_Rigidbody.AddRelativeTorque(new Vector3(1 * acceleration, 0, 0), ForceMode.Acceleration);
        // Negating and dividing by 100 maps the spin to a small value. For example, -20 rad/s
        // gives 0.2, and the clamp below keeps the result within ±0.25.
        var velocity = -(m_Rigidbody.angularVelocity.x / 100);
        if (motionVectorRenderer)
        {
            motionVectorRenderer.material.SetFloat(Uniforms._MotionAmount, Mathf.Clamp(velocity, -0.25f, 0.25f));
        }
    }

    static class Uniforms
    {
        /// <summary>
        /// The property ID is looked up once and reused every frame, instead of passing the name
        /// string.
        /// </summary>
        internal static readonly int _MotionAmount = Shader.PropertyToID("_MotionAmount");
    }
}
