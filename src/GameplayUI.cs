/*
 * Hides the gameplay UI while chat or the pause menu is open and shows it again when either
 * closes, listening for the matching EventManager events while enabled.
 */
using UnityEngine;

public class GameplayUI : MonoBehaviour
{
    [SerializeField] private GameObject GameplayUIContainer;

    private void OnEnable()
    {
        EventManager.StartListening(Events.OPEN_CHAT, DisableGameplayUI);
        EventManager.StartListening(Events.CLOSE_CHAT, EnableGameplayUI);

        EventManager.StartListening(Events.OPEN_PAUSE_MENU, DisableGameplayUI);
        EventManager.StartListening(Events.CLOSE_PAUSE_MENU, EnableGameplayUI);
    }

    private void OnDisable()
    {
        // Unsubscribes the same delegates that OnEnable added, so the event manager stops calling
        // this object once it is disabled.
        EventManager.StopListening(Events.OPEN_CHAT, DisableGameplayUI);
        EventManager.StopListening(Events.CLOSE_CHAT, EnableGameplayUI);

        EventManager.StopListening(Events.OPEN_PAUSE_MENU, DisableGameplayUI);
        EventManager.StopListening(Events.CLOSE_PAUSE_MENU, EnableGameplayUI);
    }

    private void EnableGameplayUI()
    {
        GameplayUIContainer.SetActive(true);
    }

    private void DisableGameplayUI()
    {
        GameplayUIContainer.SetActive(false);
    }
}
