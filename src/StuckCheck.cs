/*
 * Times how long the Rigidbody stays slow and, after more than stuckTimeOut seconds, pushes it
 * toward the world origin, repeating while it stays slow.
 */
using UnityEngine;

public class StuckCheck : MonoBehaviour
{
    private Rigidbody rb;
    public float stuckTimer = 0;
    private bool stuckCheck;
    public float stuckTimeOut = 2;
    public float velocityLimit = 2;
    public float forceMult = 10;

    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    void Update()
    {
        if (rb.velocity.magnitude < velocityLimit && stuckCheck == false)
        {
            stuckCheck = true;
        }
        if (rb.velocity.magnitude > velocityLimit)
        {
            stuckCheck = false;
            // Any frame above the limit clears the timer, so only an unbroken slow stretch
            // triggers a push.
            stuckTimer = 0;
        }
        if (stuckCheck)
        {
            stuckTimer += Time.deltaTime;
            if (stuckTimer > stuckTimeOut)
            {
                stuckTimer = 0;
                // The negated position points at the origin; at (10,0,0) with forceMult 10 the
                // impulse is (-10,0,0).
                rb.AddForce(-transform.position.normalized * forceMult, ForceMode.Impulse);
            }
        }
    }
}
