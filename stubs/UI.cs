// Stand-in for Unity: UnityEvent, UI and TextMesh Pro components, and the Input System, which the start feeds.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    public class UnityEvent : UnityEventBase
    {
        UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> calls;

        public void AddListener(UnityAction<T0> call) => calls += call;

        public void Invoke(T0 arg0) => calls?.Invoke(arg0);
    }
}

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        public UnityEvent onClick;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        object value;
        bool actuated, enabled = true;

        public event Action<CallbackContext> started, performed, canceled;

        /// <summary>
        /// A stored value of another type reads as default here, where Unity's ReadValue throws.
        /// </summary>
        public T ReadValue<T>() where T : struct => enabled && value is T read ? read : default;

        public void Enable() => enabled = true;

        /// <summary>
        /// Disabling fires no canceled callback for a held control here, unlike Unity.
        /// </summary>
        public void Disable() => enabled = false;

        // Stand-in for a device: its control moves to the value, or is let go when pressed is false.
        public void Actuate(object newValue, bool pressed)
        {
            if (!enabled)
                return;
            value = newValue;
            if (pressed && !actuated)
                started?.Invoke(new CallbackContext(this, true));
            (pressed ? performed : canceled)?.Invoke(new CallbackContext(this, false));
            actuated = pressed;
        }

        public struct CallbackContext
        {
            readonly InputAction action;
            public readonly bool started;

            internal CallbackContext(InputAction action, bool started)
            {
                this.action = action;
                this.started = started;
            }

            public T ReadValue<T>() where T : struct => action.ReadValue<T>();
        }
    }

    public class InputActionAsset
    {
        readonly Dictionary<string, InputAction> actions = new();

        public InputAction this[string actionName] => actions[actionName];

        public InputAction AddAction(string name) => actions[name] = new InputAction();
    }

    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions = new();
        /// <summary>
        /// A plain writable field here; Unity's property is read-only and follows the paired
        /// devices.
        /// </summary>
        public string currentControlScheme = "Keyboard&Mouse";
    }
}
