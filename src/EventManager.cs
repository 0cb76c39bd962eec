/*
 * Static publish/subscribe hub that maps string names to parameterless UnityEvents. Scripts
 * subscribe in OnEnable and unsubscribe in OnDisable, and TriggerEvent invokes every listener for
 * a name synchronously in the caller's frame. StartListening and TriggerEvent use the instance
 * without a null check, so this Awake must run before either is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class EventManager : MonoBehaviour
{
    private static EventManager eventManager;
    public static EventManager instance
    {
        get
        {
            return eventManager;
        }
    }

    private void Awake()
    {
        if (eventManager == null)
        {
            eventManager = this;
        }
        else
        {
            // Removes only the duplicate component, not its GameObject.
            Destroy(this);
        }
    }

    private Dictionary<string, UnityEvent> eventDictionary = new Dictionary<string, UnityEvent>();

    public static void StartListening(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;
        // The first listener for a name creates its event, so names need no prior registration.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.AddListener(listener);
        }
        else
        {
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener);
            instance.eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        // Returns quietly when no manager exists.
        if (eventManager == null)
            return;

        UnityEvent thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.RemoveListener(listener);
        }
    }

    public static void TriggerEvent(string eventName)
    {
        UnityEvent thisEvent = null;
        // Triggering a name that has no listeners does nothing.
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent.Invoke();
        }
    }
}
