/*
 * Something the player can interact with: InteractionDetector finds it on a collider in range and
 * Player calls Interact on it.
 */
public interface IInteractable
{
    void Interact();
}
