/*
 * Trailer car joined to another car by a ConfigurableJoint. It steers toward that car while the
 * joint has a connected body.
 */
using UnityEngine;

public class CarTrailer : CarBase
{
    CarBase target;
    [SerializeField] ConfigurableJoint joint;
    
    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();
        carControl.SetSpeed(1);

        // target is private and not serialized, so it is set here only if Attach ran before Start.
        if(target)
            Attach(target);

        StatsManager.Instance.AddCar(this);
    }

    public void Attach(CarBase car)
    {
        target = car;
        joint.connectedBody = car.GetRigidbody();
    }

    // Update is called once per frame
    protected override void Update()
    {
        base.Update();

        if(target && joint.connectedBody)
        {
            var direction =target.transform.position - transform.position;
            float steering = Vector3.SignedAngle(direction.normalized, transform.forward, Vector3.up);
            // Dividing by 30 and clamping gives full lock at 30° or more, and 15° becomes 0.5. The
            // sign is flipped below because the angle is measured from direction to forward.
            steering /= 30;
            steering = Mathf.Clamp(steering, -1, 1);

            carControl.SetSteering(-steering);
        }
    }
}
