/*
 * Watches trigger contacts for IInteractable components. Entering one remembers it, sets
 * GameState.interactableState (which InputReader checks before raising INTERACT) and spawns a
 * prompt. Leaving clears all three. On INTERACT it calls the player's InteractWithObject only
 * while something is in range.
 */
using UnityEngine;

public class InteractionDetector : MonoBehaviour
{
    [SerializeField]
    private Player playerScript;
    [SerializeField]
    private GameObject InteractionUIPrefab;
    private GameObject _InteractionUIInstance;

    [HideInInspector]
    public IInteractable currentVisibleInteractable;

    private void OnEnable()
    {
        EventManager.StartListening(Events.INTERACT, InteractWithObject);
    }

    private void OnDisable()
    {
        EventManager.StopListening(Events.INTERACT, InteractWithObject);
    }

    private void OnTriggerEnter(Collider otherCollider)
    {
        if (otherCollider.GetComponent<IInteractable>() != null)
        {
            // Only the latest interactable is kept, and leaving any interactable clears the state.
            currentVisibleInteractable = otherCollider.GetComponent<IInteractable>();
            GameState.Instance.interactableState = true;
            // Instantiated without a parent, so the prompt sits at the scene root.
            Destroy(_InteractionUIInstance);
            _InteractionUIInstance = Instantiate(InteractionUIPrefab);
        }
    }

    private void OnTriggerExit(Collider otherCollider)
    {
        if (otherCollider.GetComponent<IInteractable>() != null)
        {
            currentVisibleInteractable = null;
            GameState.Instance.interactableState = false;
            Destroy(_InteractionUIInstance);
        }
    }

    private void InteractWithObject()
    {
        if (currentVisibleInteractable != null)
        {
            playerScript.InteractWithObject();
        }
    }
}
