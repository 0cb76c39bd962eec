/*
 * Singleton holding two flags. menuState follows the chat and pause open/close events.
 * interactableState is written by InteractionDetector and read by InputReader before raising
 * INTERACT.
 */
using UnityEngine;

public class GameState : MonoBehaviour
{
    [field: HideInInspector]
    public static GameState Instance { get; private set; }

    public bool menuState;
    public bool interactableState;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    private void OnEnable()
    {
        // Chat and pause share one flag: any open event sets it and any close event clears it.
        EventManager.StartListening(Events.OPEN_CHAT, MenuStateTrue);
        EventManager.StartListening(Events.CLOSE_CHAT, MenuStateFalse);
        EventManager.StartListening(Events.OPEN_PAUSE_MENU, MenuStateTrue);
        EventManager.StartListening(Events.CLOSE_PAUSE_MENU, MenuStateFalse);
    }

    private void OnDisable()
    {
        EventManager.StopListening(Events.OPEN_CHAT, MenuStateTrue);
        EventManager.StopListening(Events.CLOSE_CHAT, MenuStateFalse);
        EventManager.StopListening(Events.OPEN_PAUSE_MENU, MenuStateTrue);
        EventManager.StopListening(Events.CLOSE_PAUSE_MENU, MenuStateFalse);
    }

    private void MenuStateTrue()
    {
        menuState = true;
    }

    private void MenuStateFalse()
    {
        menuState = false;
    }
}
