// A plain stand-in for the Unity engine: rigid bodies integrated each fixed step, axis-aligned box
// colliders, rays, spheres and enter messages. There is no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public class Rigidbody : Component
    {
        [SerializeField]
        private float m_Mass = 1;
        [SerializeField]
        private bool m_UseGravity = true;
        [SerializeField]
        private bool m_IsKinematic;
        private Vector3 acceleration;
        private Vector3 angularAcceleration;

        private Vector3 m_Velocity;
        private Vector3 m_AngularVelocity;

        public Vector3 velocity
        {
            get => m_Velocity;
            set => m_Velocity = value;
        }

        public Vector3 angularVelocity
        {
            get => m_AngularVelocity;
            set => m_AngularVelocity = value;
        }

        public bool useGravity
        {
            get => m_UseGravity;
            set => m_UseGravity = value;
        }

        public bool isKinematic
        {
            get => m_IsKinematic;
            set => m_IsKinematic = value;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => Apply(force, mode, ref acceleration, ref m_Velocity);

        /// <summary>
        /// The body turns as a sphere whose inertia equals its mass.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => Apply(torque, mode, ref angularAcceleration, ref m_AngularVelocity);

        private void Apply(Vector3 amount, ForceMode mode, ref Vector3 rate, ref Vector3 change)
        {
            if (m_IsKinematic)
            {
                return;
            }
            var scaled = mode == ForceMode.Force || mode == ForceMode.Impulse ? amount / m_Mass : amount;
            if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
            {
                rate += scaled;
            }
            else
            {
                change += scaled;
            }
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint) => velocity + Vector3.Cross(angularVelocity, worldPoint - transform.position);

        internal void Integrate(float deltaTime)
        {
            if (!m_IsKinematic)
            {
                velocity += (acceleration + (m_UseGravity ? Physics.gravity : Vector3.zero)) * deltaTime;
                var spin = (angularVelocity + angularAcceleration * deltaTime) * (1 - 0.05f * deltaTime);
                angularVelocity = spin.magnitude > 7 ? spin.normalized * 7 : spin;
                transform.position += velocity * deltaTime;
                transform.rotation = Quaternion.AngleAxis(angularVelocity.magnitude * deltaTime * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
            }
            acceleration = angularAcceleration = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        [SerializeField]
        private bool m_Enabled = true;
        public bool isTrigger;

        public bool enabled
        {
            get => m_Enabled;
            set => m_Enabled = value;
        }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        internal virtual (Vector3 min, Vector3 max) Bounds => (transform.position, transform.position);
    }

    /// <summary>
    /// An axis-aligned box: the rotation of its object is not applied.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override (Vector3 min, Vector3 max) Bounds
        {
            get
            {
                var middle = transform.position + center;
                return (middle - size / 2, middle + size / 2);
            }
        }
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform { get; internal set; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    [Serializable]
    public struct LayerMask
    {
        [SerializeField]
        private int m_Mask;

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;

        public static implicit operator LayerMask(int value) => new LayerMask { m_Mask = value };
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        internal static readonly HashSet<(int, int)> contacts = new HashSet<(int, int)>();

        private static IEnumerable<Collider> Colliders(int layerMask = -1)
        {
            return Host.live.OfType<Collider>().Where(x => x && x.enabled && x.gameObject.activeInHierarchy && (layerMask & (1 << x.gameObject.layer)) != 0);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            return Raycast(origin, direction, out _, maxDistance, layerMask);
        }

        /// <summary>
        /// Triggers and boxes that hold the origin are not hit.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hitInfo = default;
            direction = direction.normalized;
            var nearest = maxDistance;
            foreach (var collider in Colliders(layerMask).Where(x => !x.isTrigger))
            {
                var (min, max) = collider.Bounds;
                float near = 0, far = float.PositiveInfinity;
                var inside = true;
                for (var axis = 0; axis < 3; axis++)
                {
                    var o = Axis(origin, axis);
                    var d = Axis(direction, axis);
                    inside &= o > Axis(min, axis) && o < Axis(max, axis);
                    if (MathF.Abs(d) < 1e-9f)
                    {
                        if (o < Axis(min, axis) || o > Axis(max, axis))
                        {
                            far = -1;
                        }
                        continue;
                    }
                    var t1 = (Axis(min, axis) - o) / d;
                    var t2 = (Axis(max, axis) - o) / d;
                    near = MathF.Max(near, MathF.Min(t1, t2));
                    far = MathF.Min(far, MathF.Max(t1, t2));
                }
                if (!inside && near <= far && near <= nearest)
                {
                    nearest = near;
                    hitInfo = new RaycastHit { point = origin + direction * near, collider = collider };
                }
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().Where(x =>
            {
                var (min, max) = x.Bounds;
                var closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                return Vector3.Distance(position, closest) <= radius;
            }).ToArray();
        }

        private static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        /// <summary>
        /// Moves the bodies, then sends enter messages for pairs that began to overlap, where one
        /// side has a body.
        /// </summary>
        internal static void Step(float deltaTime)
        {
            foreach (var body in Host.live.OfType<Rigidbody>().Where(x => x && x.gameObject.activeInHierarchy).ToList())
            {
                body.Integrate(deltaTime);
            }
            var colliders = Colliders().ToList();
            var touching = new HashSet<(int, int)>();
            for (var i = 0; i < colliders.Count; i++)
            {
                for (var j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    if (bodyA == bodyB || !Overlap(a.Bounds, b.Bounds))
                    {
                        continue;
                    }
                    var key = (Math.Min(a.id, b.id), Math.Max(a.id, b.id));
                    touching.Add(key);
                    if (!contacts.Contains(key))
                    {
                        Enter(a, b);
                        Enter(b, a);
                    }
                }
            }
            contacts.Clear();
            contacts.UnionWith(touching);
        }

        private static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b)
        {
            return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;
        }

        private static void Enter(Collider self, Collider other)
        {
            if (!self || !other)
            {
                return;
            }
            if (self.isTrigger || other.isTrigger)
            {
                Host.SendToObject(self.gameObject, "OnTriggerEnter", other);
                return;
            }
            var selfBody = self.attachedRigidbody;
            var otherBody = other.attachedRigidbody;
            var collision = new Collision
            {
                collider = other,
                transform = otherBody ? otherBody.transform : other.transform,
                relativeVelocity = (otherBody ? otherBody.velocity : Vector3.zero) - (selfBody ? selfBody.velocity : Vector3.zero)
            };
            Host.SendToObject(self.gameObject, "OnCollisionEnter", collision);
        }
    }

    public class ConfigurableJoint : Component
    {
        public Rigidbody connectedBody;
    }

    public class WheelCollider : Component
    {
        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation;
        }
    }
}
