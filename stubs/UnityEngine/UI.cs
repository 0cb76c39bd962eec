// Stand-in for Unity's UI: UnityEvent and UnityAction, the EventSystem's selection, and the Image,
// Slider and Button components.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    /// <summary>
    /// Unity's Slider clamps a new value to its minimum and maximum, but this stub stores any
    /// value, and its event passes listeners no value.
    /// </summary>
    public delegate void UnityAction();

    public class UnityEvent
    {
        internal readonly List<UnityAction> listeners = new();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);

        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public static EventSystem current { get; private set; }
        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        private void OnEnable() => current = this;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour { }

    public class Button : Behaviour
    {
        public UnityEvent onClick = new();
    }

    public class Slider : Behaviour
    {
        [SerializeField] private float m_Value;
        public UnityEvent onValueChanged = new();

        public float value
        {
            get => m_Value;
            set
            {
                if (m_Value == value) return;
                m_Value = value;
                onValueChanged.Invoke();
            }
        }
    }
}
