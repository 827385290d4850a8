using UnityEngine;

namespace RENSARIO.PhysicsTools
{
    public class Stabilizer : MonoBehaviour
    {
        /// <summary>
        /// Rigidbody component.
        /// </summary>
        private Rigidbody rigid;

        /// <summary>
        /// How strongly the body is righted; zero turns the stabilizer off.
        /// </summary>
        
        [SerializeField] private float speed;

        /// <summary>
        /// Adjustment value for rotation.
        /// </summary>
        
        [SerializeField] private float stability;

        void Start()
        {
            rigid = GetComponent<Rigidbody>();
        }

        void FixedUpdate()
        {
            if (rigid == null || speed == 0)
            {
                return;
            }

            // Predicts up after stability/speed seconds of current spin, e.g. 2 rad/s, stability
            // 0.5, speed 10 turns it 5.73 degrees; crossing with world up gives the righting axis.
            Vector3 rolling = Vector3.Cross((Quaternion.AngleAxis(rigid.angularVelocity.magnitude * Mathf.Rad2Deg * stability / speed, rigid.angularVelocity) * transform.up), Vector3.up);

            // Acceleration mode ignores mass, so correction strength depends only on speed
            // squared.
            rigid.AddTorque(speed * speed * rolling, ForceMode.Acceleration);
        }



    }
}
