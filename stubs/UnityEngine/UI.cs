// A plain stand-in for the Unity engine: events with persistent and runtime listeners, the UI
// components the game reads and writes, TextMeshPro's text and the UIElements used by DebugStat.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// A listener wired in a scene or prefab file: a method of an object, with an optional fixed
    /// bool argument.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasArgument;
        public bool argument;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField]
        private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        public void AddPersistentListener(UnityAction<bool> call, bool argument)
        {
            Persist(call, true, argument);
        }

        protected void Persist(Delegate call, bool hasArgument = false, bool argument = false)
        {
            m_PersistentCalls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name, hasArgument = hasArgument, argument = argument });
        }

        protected void InvokePersistent(object[] arguments)
        {
            foreach (var call in m_PersistentCalls.ToArray())
            {
                var values = call.hasArgument ? new object[] { call.argument } : arguments;
                var method = call.target ? call.target.GetType().GetMethod(call.methodName, BindingFlags.Instance | BindingFlags.Public,
                    null, Array.ConvertAll(values, x => x.GetType()), null) : null;
                method?.Invoke(call.target, values);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddPersistentListener(UnityAction call) => Persist(call);

        public void AddListener(UnityAction call) => calls.Add(call);

        public void Invoke()
        {
            InvokePersistent(Array.Empty<object>());
            foreach (var call in calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddPersistentListener(UnityAction<T0> call) => Persist(call);

        public void AddListener(UnityAction<T0> call) => calls.Add(call);

        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (var call in calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public bool interactable = true;
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : MonoBehaviour
    {
        public float value;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text;
        public UnityEngine.Color color = UnityEngine.Color.white;
    }
}

namespace UnityEngine.UIElements
{
    public enum FlexDirection
    {
        Column,
        ColumnReverse,
        Row,
        RowReverse
    }

    public class Style
    {
        public FlexDirection flexDirection;
    }

    public class VisualElement
    {
        private readonly List<VisualElement> children = new List<VisualElement>();

        public Style style { get; } = new Style();

        public void Add(VisualElement child) => children.Add(child);

        public IEnumerable<VisualElement> Children() => children;

        public class UxmlTraits
        {
            public virtual void Init(VisualElement ve, IUxmlAttributes bag, CreationContext cc)
            {
            }
        }
    }

    public class Label : VisualElement
    {
        public Label(string text)
        {
            this.text = text;
        }

        public string text { get; set; }
    }

    public interface IUxmlAttributes
    {
        bool TryGetAttributeValue(string attributeName, out string value);
    }

    public struct CreationContext
    {
    }

    public class UxmlStringAttributeDescription
    {
        public string name { get; set; }

        public string GetValueFromBag(IUxmlAttributes bag, CreationContext cc)
        {
            return bag.TryGetAttributeValue(name, out var value) ? value : "";
        }
    }

    /// <summary>
    /// Makes the element from a UXML tag and lets its traits read the tag's attributes.
    /// </summary>
    public class UxmlFactory<TCreatedType, TTraits> where TCreatedType : VisualElement, new() where TTraits : VisualElement.UxmlTraits, new()
    {
        public VisualElement Create(IUxmlAttributes bag, CreationContext cc)
        {
            var element = new TCreatedType();
            new TTraits().Init(element, bag, cc);
            return element;
        }
    }
}
