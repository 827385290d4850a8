using UnityEngine;

/// <summary>
/// One pad of a hover car: its engines hold it over the ground and against sideways slide, and it
/// drives along its own forward while grounded.
/// </summary>
public class HoverPad : MonoBehaviour
{
    [SerializeField] private PIDPhysicsEngine[] engines;
    private Rigidbody rigid;
    private bool grounded;
    private float forwardValue;

    private void Start()
    {
        rigid = GetComponentInParent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        var velocity = transform.InverseTransformDirection(rigid.GetPointVelocity(transform.position));
        // The engines are structs holding their PID state, so they are used through the array.
        for (var i = 0; i < engines.Length; i++)
        {
            rigid.AddForceAtPosition(engines[i].CalculateForce(transform, velocity), transform.position);
        }

        if (grounded)
        {
            rigid.AddForceAtPosition(transform.forward * forwardValue, transform.position);
        }
    }

    public void SetGrounded(bool value)
    {
        grounded = value;
    }

    public void SetForwardValue(float value)
    {
        forwardValue = value;
    }

    public void SetSteering(float x, float y, float z)
    {
        transform.localRotation = Quaternion.Euler(x, y, z);
    }
}
