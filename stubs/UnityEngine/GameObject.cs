// A plain stand-in for the Unity engine: GameObject, its components, Transform and the behaviours
// that take messages and run coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;
        internal bool keep;
        public int layer;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Only RectTransform among the given types is used, to choose the transform; Unity
            // adds every listed component, but here the others are ignored.
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
            Host.sceneObjects.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        private void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            if (component is Transform t)
            {
                transform = t;
            }
        }

        /// <summary>
        /// Turning off sends OnDisable and stops coroutines below; turning on wakes what is below.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            if (!value && activeInHierarchy)
            {
                foreach (var component in Host.ActiveTree(this).SelectMany(x => x.components.ToList()))
                {
                    Host.Disable(component);
                }
            }
            activeSelf = value;
            if (value && activeInHierarchy)
            {
                Host.Wake(this);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            Serializer.Fill(component, typeof(Component), 0);
            Attach(component);
            Host.Wake(component);
            return component;
        }

        public T GetComponent<T>() => components.Where(x => !x.destroyed).OfType<T>().FirstOrDefault();

        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched too, unlike Unity, whose GetComponentInParent skips
            // inactive objects unless includeInactive is true.
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        internal GameObject CloneStructure(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, transform.GetType()) { activeSelf = activeSelf, layer = layer };
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (var component in components.Where(x => !(x is Transform) && !x.destroyed))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (var child in transform.children)
            {
                child.gameObject.CloneStructure(map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        /// <summary>
        /// Turning it off sends OnDisable and stops Update; coroutines go on.
        /// </summary>
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (awoken && gameObject.activeInHierarchy)
                {
                    Host.Send(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            coroutines.Add(coroutine);
            Host.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in coroutines)
            {
                coroutine.done = true;
            }
            coroutines.Clear();
        }
    }

    public class Coroutine
    {
        internal readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        internal bool done;
        internal float resumeAt;
        internal int frame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Step()
        {
            frame = Host.frame;
            try
            {
                if (!routine.MoveNext())
                {
                    done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                Debug.LogException(e);
                return;
            }
            // Only WaitForSeconds sets a wait here. A yielded Coroutine gets no wait of its own,
            // whereas Unity waits for it to finish.
            resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        [SerializeField]
        private Vector3 m_LocalPosition;
        [SerializeField]
        private Quaternion m_LocalRotation = Quaternion.identity;
        private Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set => m_LocalRotation = value;
        }

        public Vector3 position
        {
            get => parent == null ? m_LocalPosition : parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? m_LocalRotation : parent.rotation * m_LocalRotation;
            set => m_LocalRotation = parent == null ? value : parent.rotation.Inverse * value;
        }

        public Transform parent => m_Parent;

        public Transform root => parent == null ? this : parent.root;

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            var worldPosition = position;
            var worldRotation = rotation;
            m_Parent?.children.Remove(this);
            m_Parent = newParent;
            newParent?.children.Add(this);
            // Parenting under a prefab makes the child a prefab too; Unity's SetParent does
            // nothing of the kind.
            if (newParent != null && newParent.gameObject.prefab)
            {
                Host.MakePrefab(gameObject);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        /// <summary>
        /// There is no scale in this stub, unlike Unity, whose TransformPoint also applies scale.
        /// </summary>
        public Vector3 TransformPoint(Vector3 point) => position + rotation * point;

        public Vector3 InverseTransformPoint(Vector3 point) => rotation.Inverse * (point - position);

        public Vector3 InverseTransformDirection(Vector3 direction) => rotation.Inverse * direction;
    }

    /// <summary>
    /// This has no anchors, pivot or size, unlike Unity's RectTransform.
    /// </summary>
    public class RectTransform : Transform
    {
    }
}
