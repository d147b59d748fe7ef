// Stand-in for Unity's Input System package (not served): one keyboard whose keys the host presses
// and releases by name, action maps, actions bound to a key or to a 3DVector composite, their
// started/performed events and values. No other devices, interactions, processors,
// control schemes or rebinding.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    /// <summary>
    /// Imitates Unity's Input System with one keyboard: each host update, every enabled action adds
    /// up the directions of its held keys, raises started and performed when that sum leaves zero,
    /// and performed again when it changes to another non-zero value.
    /// </summary>
    public enum InputActionType { Value, Button, PassThrough }

    public class InputActionMap
    {
        readonly List<InputAction> list = new();

        public InputActionMap(string name) => this.name = name;

        public string name { get; }
        public IReadOnlyList<InputAction> actions => list;

        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null)
        {
            // The type argument is ignored here, unlike Unity, where it sets the action's type.
            var action = new InputAction(name, binding);
            list.Add(action);
            return action;
        }

        public void Enable() => list.ForEach(a => a.Enable());
        public void Disable() => list.ForEach(a => a.Disable());
    }

    public class InputAction
    {
        internal static readonly List<InputAction> enabled = new();
        static readonly Dictionary<string, Vector3> parts = new()
        {
            ["Left"] = new(-1, 0, 0), ["Right"] = new(1, 0, 0), ["Up"] = Vector3.up,
            ["Down"] = Vector3.down, ["Forward"] = Vector3.forward, ["Backward"] = new(0, 0, -1),
        };
        readonly List<(string key, Vector3 direction)> bindings = new();
        Vector3 value;
        int pressedFrame = -1;

        public InputAction(string name, string binding = null)
        {
            this.name = name;
            if (binding != null) bindings.Add((Key(binding), new Vector3(1, 0, 0)));
        }

        public string name { get; }
        public event Action<CallbackContext> started, performed;

        static string Key(string path) => path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();

        /// <summary>
        /// The composite name is ignored here, unlike Unity, where it chooses the composite; every
        /// part added through With is summed into one Vector3.
        /// </summary>
        public CompositeSyntax AddCompositeBinding(string composite) => new(this);

        /// <summary>The composite's sum as a Vector3.</summary>
        public T ReadValue<T>() where T : struct => (T)(object)value;
        public bool WasPressedThisFrame() => pressedFrame == Host.frameCount;

        public void Enable()
        {
            if (!enabled.Contains(this)) enabled.Add(this);
        }

        public void Disable()
        {
            enabled.Remove(this);
            value = Vector3.zero;
        }

        internal static void UpdateAll()
        {
            foreach (var action in enabled.ToList()) action.Update();
        }

        /// <summary>Leaving zero: started, performed; changing to another non-zero value: performed.</summary>
        void Update()
        {
            var before = value;
            value = bindings.Where(b => Host.held.Contains(b.key)).Aggregate(Vector3.zero, (sum, b) => sum + b.direction);
            var context = new CallbackContext { action = this };
            if (before == Vector3.zero && value != Vector3.zero)
            {
                pressedFrame = Host.frameCount;
                started?.Invoke(context);
                performed?.Invoke(context);
            }
            else if (value != before && value != Vector3.zero) performed?.Invoke(context);
        }

        public struct CompositeSyntax
        {
            readonly InputAction action;
            internal CompositeSyntax(InputAction action) => this.action = action;

            /// <summary>Parts: Left, Right, Up, Down, Forward, Backward.</summary>
            public CompositeSyntax With(string part, string path)
            {
                action.bindings.Add((Key(path), parts[part]));
                return this;
            }
        }

        public struct CallbackContext
        {
            public InputAction action { get; internal set; }
            public T ReadValue<T>() where T : struct => action.ReadValue<T>();
        }
    }
}
