// A plain stand-in for the Unity engine's Input System: assets of named maps of named actions that
// tell their listeners when a device moves them, while they are enabled.
using System;
using System.Collections.Generic;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> maps = new List<InputActionMap>();

        public IReadOnlyList<InputActionMap> actionMaps => maps;

        public InputActionMap AddActionMap(string name)
        {
            var map = new InputActionMap(name);
            maps.Add(map);
            return map;
        }

        public void Enable() => maps.ForEach(x => x.Enable());

        public void Disable() => maps.ForEach(x => x.Disable());
    }

    public class InputActionMap
    {
        private readonly List<InputAction> list = new List<InputAction>();

        public InputActionMap(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public IReadOnlyList<InputAction> actions => list;

        public InputAction AddAction(string name)
        {
            var action = new InputAction(name);
            list.Add(action);
            return action;
        }

        public void Enable() => list.ForEach(x => x.Enable());

        public void Disable() => list.ForEach(x => x.Disable());
    }

    public enum InputActionPhase
    {
        Started,
        Performed,
        Canceled
    }

    public class InputAction
    {
        public InputAction(string name)
        {
            this.name = name;
        }

        public string name { get; }

        public bool enabled { get; private set; }

        public event Action<CallbackContext> started;
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable() => enabled = true;

        public void Disable() => enabled = false;

        /// <summary>
        /// A move tells started then performed, a release canceled; a disabled action tells nobody.
        /// </summary>
        internal void Raise(object value, bool release)
        {
            if (!enabled)
            {
                return;
            }
            if (release)
            {
                canceled?.Invoke(new CallbackContext(value, InputActionPhase.Canceled));
                return;
            }
            started?.Invoke(new CallbackContext(value, InputActionPhase.Started));
            performed?.Invoke(new CallbackContext(value, InputActionPhase.Performed));
        }

        public struct CallbackContext
        {
            private readonly object value;

            internal CallbackContext(object value, InputActionPhase phase)
            {
                this.value = value;
                this.phase = phase;
            }

            public InputActionPhase phase { get; }

            public bool started => phase == InputActionPhase.Started;

            public T ReadValue<T>() where T : struct => value is T result ? result : default;
        }
    }
}
