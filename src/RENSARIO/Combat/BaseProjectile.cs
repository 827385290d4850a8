/*
 * Pooled projectile that flies from a spawn transform toward a fixed point or a moving target
 * along a parabolic arc, then keeps going straight along its last heading. The first trigger or
 * collision outside the shooter's root hierarchy stops its movement, reports the hit through the
 * callback, and hands it back to the pool after removeDelay seconds. OnGetFromPool re-enables the
 * component and clears any previous target before reuse. Damage subtracts its amount from a health
 * value.
 */
using System;
using System.Collections;
using UnityEngine;

namespace RENSARIO.Combat
{
    public class BaseProjectile : MonoBehaviour, IPoolable
    {
        public float moveSpeed = 5f;
        private float arcHeight = 1f;
        [SerializeField]
        private float removeDelay = 20f;
        [SerializeField]
        private int id = 2;

        private Transform target;
        private Vector3 targetPos;
        private Action<Collider, BaseProjectile> callback;
        private Vector3 startPos;
        private float startY;
        private Transform ignoreRoot;
        private WaitForSeconds waitForSeconds;
        [SerializeField]
        protected TrailRenderer trailRenderer;
        [SerializeField]
        protected MeshRenderer meshRenderer;
        [SerializeField]
        protected Collider triggerCollider;

        public void Start()
        {
            // The wait object is built once and reused by every RemoveDelay, so changing
            // removeDelay after Start has no effect.
            waitForSeconds = new WaitForSeconds(removeDelay);
        }

        #region IPoolable

        public Transform Transform { get { return transform; } }
        int IPoolable.Id => id;

        public bool IsAlive { get; set; }

        #endregion IPoolable

        public void Fire(Transform spawn, Transform target, float arcHeight, Transform ignoreRoot, Action<Collider, BaseProjectile> callback)
        {
            // Stored so that FireArc re-reads this transform's position every frame and homes on
            // it; the Vector3 overload leaves target as it is, and OnGetFromPool resets it to
            // null.
            this.target = target;

            Fire(spawn, target.position, arcHeight, ignoreRoot, callback);
        }

        public virtual void Fire(Transform spawn, Vector3 target, float arcHeight, Transform ignoreRoot, Action<Collider, BaseProjectile> callback)
        {
            this.ignoreRoot = ignoreRoot;
            this.arcHeight = arcHeight;
            transform.position = spawn.position;
            transform.rotation = spawn.rotation;
            startPos = transform.position;
            // startY keeps the launch height while startPos is flattened to the ground plane,
            // because progress is measured on horizontal distance and the height is rebuilt
            // separately.
            startY = startPos.y;
            startPos.y = 0;
            targetPos = target;
            this.callback = callback;

            StartCoroutine(FireArc());
        }

        public void OnHit(Collider other)
        {
            triggerCollider.enabled = false;
            // Disabling the component makes the trigger and collision handlers ignore further hits
            // until OnGetFromPool re-enables it, since Unity still sends physics messages to
            // disabled components.
            enabled = false;
            // Stops the flight coroutine; RemoveDelay starts after this so that it is not stopped
            // too.
            StopAllCoroutines();

            StartCoroutine(RemoveDelay());

            callback?.Invoke(other, this);
        }

        private IEnumerator RemoveDelay()
        {
            yield return waitForSeconds;

            GameObjectPool.Instance.SetInPool(this);
        }

        private IEnumerator FireArc()
        {
            while (true)
            {
                if (target != null)
                {
                    targetPos = target.position;
                }
                Vector3 currPos = transform.position;
                Vector3 targetPosition = targetPos;

                // Motion is computed on the horizontal plane only; y is rebuilt below from the
                // straight-line height plus the arc.
                currPos.y = 0;
                targetPosition.y = 0;

                Vector3 nextPosition = Vector3.MoveTowards(currPos, targetPosition, Time.deltaTime * moveSpeed);

                float distStart = Vector3.Distance(startPos, targetPosition);
                float distCurr = Vector3.Distance(startPos, nextPosition);
                float distCurrToTarget = Vector3.Distance(targetPosition, nextPosition);

                // Height moves linearly from startY to the target height with horizontal progress.
                // The arc term is a parabola that is zero at both ends and equals arcHeight at the
                // midpoint: with distStart 10 and distCurr 5, arc = arcHeight * 5 * 5 / (0.25 *
                // 100) = arcHeight.
                float y = Mathf.Lerp(startY, targetPos.y, distCurr / distStart);
                float arc = arcHeight * distCurr * distCurrToTarget / (0.25f * distStart * distStart);

                nextPosition.y = y + arc;

                if (nextPosition - transform.position != Vector3.zero)
                {
                    transform.rotation = Quaternion.LookRotation(nextPosition - transform.position);
                }
                transform.position = nextPosition;
                // Projectiles come back from the pool with the collider off; it is turned on here
                // once the projectile has been placed on its path.
                triggerCollider.enabled = true;
                // Only an exact match with targetPos, height included, ends the arc and switches
                // to straight flight along the current heading.
                if (transform.position == targetPos)
                {
                    StartCoroutine(FireStraight(false));
                    yield break;
                }

                yield return null;
            }
        }

        private IEnumerator FireStraight(bool rotateToTarget = true)
        {
            if(rotateToTarget)
            {
                if (target != null)
                {
                    targetPos = target.position;
                }
                transform.rotation = Quaternion.LookRotation(targetPos - transform.position);
            }

            while(true)
            {
                // Nothing in this class ends this loop except the StopAllCoroutines in OnHit.
                transform.position += transform.forward * moveSpeed * Time.deltaTime;

                yield return null;
            }
        }

        #region IPoolable

        public void OnSetInPool()
        {
            // Hides the renderers; any renderer left unassigned is skipped.
            if(trailRenderer)
                trailRenderer.enabled = false;
            if(meshRenderer)
                meshRenderer.enabled = false;
        }

        public void OnGetFromPool()
        {
            enabled = true;
            target = null;
            if(trailRenderer)
                trailRenderer.enabled = true;
            if(meshRenderer)
                meshRenderer.enabled = true;
            if(triggerCollider)
                triggerCollider.enabled = false;
        }

        #endregion IPoolable

        #region Delegates

        public void OnTriggerEnter(Collider other)
        {
            // Hits on anything under the shooter's root transform are ignored, and the enabled
            // check drops every hit after the first.
            if (enabled == false || other.transform.root == ignoreRoot)
                return;

            OnHit(other);
        }

        public void OnCollisionEnter(Collision collision)
        {
            if (enabled == false || collision.transform.root == ignoreRoot)
                return;

            OnHit(collision.collider);
        }

        #endregion Delegates
    }

    [Serializable]
    public class Damage
    {
        public float damage;
        public ITargetable fromTarget;

        public virtual float CalculateDamage(HealthBase health)
        {
            // The value of the compound assignment is health minus damage as assigned to Health,
            // so the result is the remaining health rather than the damage dealt.
            return health.Health -= damage;
        }
    }
}
