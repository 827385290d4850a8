using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Input setters only store values; Update turns them into pad drive and steering each frame, both
/// shrinking as forward speed rises.
/// </summary>
public class HoverCarController : MonoBehaviour
{
    [SerializeField] private List<HoverAxleInfo> axleInfos;         // the information about each individual axle

    [SerializeField] private float motorTorque = 2000;              // the maximum torque the motor can apply to the wheels.

    [SerializeField] private float brakeTorque = 2000;              // the maximum brake strength.
    [SerializeField] public float maxSpeed = 20;                    // the maximum allowed drive speed
    [SerializeField] public float steeringRange = 30;                  // the maximum steering angle the wheels can have. (0-90ish)
    [SerializeField] private float steeringRangeAtMaxSpeed = 10;                  // the maximum steering angle the wheels can have at max speed.(0-90ish)
    [SerializeField] private float centreOfGravityOffset = -1f;     // can offset the centre of gravity - useful for low-poly cars that may need extra help balancing.
    private Rigidbody rigid;                                        // references the rigidbody component that the car script is attached to.
    [SerializeField] private bool breaks;                           // used to pass in brake state information from controller
    
    private float motor;                                            // state of the gas pedal
    private float steering;                                         // state of the amount of turn - we need: steeringRange * steering --> steering calculation

    private  void Start()
    {
        rigid = GetComponent<Rigidbody>();
    }

    private void FixedUpdate()
    {
        if (axleInfos != null)
        {
            foreach (HoverAxleInfo axleInfo in axleInfos)
            {
                // The ray starts from the car body, not from each pad, so every pad gets the same
                // grounded state; ground over 10 units below counts as not grounded.
                bool isWheelGrounded = Physics.Raycast(transform.position, -transform.up, 10);
                axleInfo.left.SetGrounded(isWheelGrounded);
                axleInfo.right.SetGrounded(isWheelGrounded);
            }
        }
    }
    
    private void Update() 
    {
        // The body stays kinematic until a downward ray hits something, so the car is never
        // released into physics over empty space.
        if (rigid.isKinematic == true)
        {
            if (Physics.Raycast(transform.position, Vector3.down * 100))
            {
                rigid.isKinematic = false;
            }
            
        }
        
        // calculate speed in relation of the forward direction of the car
        var forwardSpeed = Vector3.Dot(transform.forward , rigid.velocity);
        
        // calculate how close the car is to top speed
        // as a number from zero to one
        var speedFactor = Mathf.InverseLerp(0, maxSpeed, forwardSpeed);

        // use that to calculate how much torque is available 
        // (zero torque at top speed)
        var currentMotorTorque = Mathf.Lerp(motorTorque, 0, speedFactor);
        // With the defaults, a forward speed of 15 gives a factor of 0.75, so torque is 500 and
        // the steering range is 15 degrees.
        var currentSteeringRange = Mathf.Lerp(steeringRange, steeringRangeAtMaxSpeed, speedFactor);

        SetAxleSpeed(motor * currentMotorTorque);
        SetAxleSteering(steering * currentSteeringRange);
    }

        public void ToggleBreaks(bool value)
        {
            breaks = value;
        }

        public void SetAxleSpeed(float value)
        {
            // While braking, pads get zero drive whatever the throttle.
            if (breaks)
            {
                value = 0;
            }
            
            // axleInfos must be assigned here; only FixedUpdate checks it for null.
            foreach (HoverAxleInfo axleInfo in axleInfos)
            {
                if (axleInfo.motor)
                {
                    axleInfo.left.SetForwardValue(value);
                    axleInfo.right.SetForwardValue(value);
                }
            }
        }

        public void AddSpeed(float value)
        {
        }
        
        public void SetAxleSteering(float value)
        {
            foreach (HoverAxleInfo axleInfo in axleInfos)
            {
                if (axleInfo.steering)
                {
                    axleInfo.left.SetSteering(0, value, 0);
                    axleInfo.right.SetSteering(0, value, 0);
                }
            }
        }

        public void SetSteering(float value)
        {
            steering = value;
        }

        public void SetSpeed(float value)
        {
            motor = value;
        }
}
