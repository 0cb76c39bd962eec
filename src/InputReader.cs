/*
 * Receives Input System messages from the PlayerInput on the same object and turns them into
 * static PlayerInputs values or EventManager events. It also switches the action map in response
 * to chat and pause events, so which handlers fire depends on the current map: PlayerControls for
 * movement, ChatControls for closing and sending, and PauseMenuControls for backing out. Button
 * handlers treat a value of 0.5 or more as pressed, and several also check the player state or the
 * current map before raising an event.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.UI;

public class InputReader : MonoBehaviour
{
    #region Settings

    private PlayerInput _playerInput;

    #endregion

    private void Start()
    {
        _playerInput = GetComponent<PlayerInput>();
        // Locked at start. ChatUI and OnCursorLockToggle change it later.
        Cursor.lockState = CursorLockMode.Locked;
    }

    private void OnEnable()
    {
        // Both close events return to PlayerControls, so closing chat or the pause menu restores
        // movement input.
        EventManager.StartListening(Events.OPEN_CHAT, AssignActionMapChat);
        EventManager.StartListening(Events.CLOSE_CHAT, AssignActionMapPlayer);
        EventManager.StartListening(Events.OPEN_PAUSE_MENU, AssignActionMapPauseMenu);
        EventManager.StartListening(Events.CLOSE_PAUSE_MENU, AssignActionMapPlayer);
    }

    private void OnDisable()
    {
        EventManager.StopListening(Events.OPEN_CHAT, AssignActionMapChat);
        EventManager.StopListening(Events.CLOSE_CHAT, AssignActionMapPlayer);
        EventManager.StopListening(Events.OPEN_PAUSE_MENU, AssignActionMapPauseMenu);
        EventManager.StopListening(Events.CLOSE_PAUSE_MENU, AssignActionMapPlayer);
    }

    /// <summary>
    /// The PlayerInput is set to Invoke Unity Events so this function will automatically
    /// be called when there's a change from Keyboard to Gamepad or vice-versa.
    /// </summary>
    /// <param name="playerInput"></param>
    private void OnControlsChanged(PlayerInput playerInput)
    {
    }

    #region Control Map Switching
    private void AssignActionMapPlayer()
    {
        // These names must match the action map names in the PlayerInput's actions asset.
        _playerInput.SwitchCurrentActionMap("PlayerControls");
    }

    private void AssignActionMapChat()
    {
        _playerInput.SwitchCurrentActionMap("ChatControls");
    }

    private void AssignActionMapPauseMenu()
    {
        _playerInput.SwitchCurrentActionMap("PauseMenuControls");
    }
    #endregion

    #region Player Control Map
    /// <summary>
    /// Called when the player presses the jump button. Checks player state, then calls the EventManager to trigger OnJump event.
    /// </summary>
    /// <param name="value"></param>
    private void OnJump(InputValue value)
    {
        // A jump is allowed only from moveCycle or sprinting. The state becomes jumping before the
        // event fires, so listeners see jumping and a second press fails this check.
        if (Triggered(value) && PlayerStateMachine.IsState(PlayerStateMachine.PlayerState.moveCycle, PlayerStateMachine.PlayerState.sprinting))
        {
            PlayerStateMachine.SetState(PlayerStateMachine.PlayerState.jumping);
            EventManager.TriggerEvent(Events.JUMP);
        }
    }

    private void OnInteract(InputValue value)
    {
        // interactableState is set by InteractionDetector while an interactable is inside its
        // trigger.
        if (GameState.Instance.interactableState && Triggered(value))
        {
            EventManager.TriggerEvent(Events.INTERACT);
        }
    }

    private void OnMove(InputValue value)
    {
        PlayerInputs.movementInput = value.Get<Vector2>();
    }

    private void OnSprint(InputValue value)
    {
        // Follows the pressed value rather than toggling.
        PlayerInputs.isSprinting = Triggered(value);
    }

    private void OnZoom(InputValue value)
    {
        // Example: a raw value of 120 becomes 120 × 0.1 / 12 = 1.0, which CameraZoom then
        // multiplies by its zoomSensitivity.
        PlayerInputs.zoomInput = value.Get<float>() * 0.1f / 12;
    }

    /// <summary>
    /// If the player is in a state that allows chat, pass OpenChat event.
    /// </summary>
    /// <param name="value"></param>
    private void OnOpenChat(InputValue value)
    {
        if (Triggered(value))
        {
            // Chat opens only from moveCycle and only when the chat map isn't already current.
            if (PlayerStateMachine.IsState(PlayerStateMachine.PlayerState.moveCycle) && !IsCurrentActionMap("ChatControls"))
            {
                EventManager.TriggerEvent(Events.OPEN_CHAT);
            }
        }
    }

    private void OnPauseGame(InputValue value)
    {
        if (Triggered(value))
        {
            // The listeners switch to the pause map, freeze camera look, set menuState and hide
            // the chat.
            EventManager.TriggerEvent(Events.OPEN_PAUSE_MENU);
        }   
    }

    /// <summary>
    /// A value of 0.5 or more unlocks the cursor and freezes look. A lower value relocks the cursor
    /// and restores the speeds from PlayerPrefs.
    /// </summary>
    private void OnCursorLockToggle(InputValue value)
    {
        if (Triggered(value))
        {
            Cursor.lockState = CursorLockMode.None;
            CameraController.Instance.DisableCameraComponents();
        }
        else
        {
            Cursor.lockState = CursorLockMode.Locked;
            CameraController.Instance.EnableCameraComponents();
        }
    }

    private void OnCameraRotate(InputValue value)
    {
        // Read every FixedUpdate by CameraController.
        PlayerInputs.gamepadRightStick = value.Get<Vector2>();
    }

    private void OnToggleAimingMode(InputValue value)
    {
        if (Triggered(value))
        {
            // Switches between the Explore and Aiming cameras, then lets the animator follow.
            PlayerStateMachine.ToggleMode(PlayerStateMachine.PlayerMode.explore, PlayerStateMachine.PlayerMode.aiming);
            EventManager.TriggerEvent(Events.TOGGLE_AIMING_MODE);
        }
    }
    #endregion

    #region Chat Control Map

    /// <summary>
    /// Pass CloseChat event. Called in corresponding Chat button, or trigger, etc.
    /// </summary>
    /// <param name="value"></param>
    private void OnCloseChat(InputValue value)
    {
        if (Triggered(value) && IsCurrentActionMap("ChatControls"))
        {
            EventManager.TriggerEvent(Events.CLOSE_CHAT);
        }
    }

    /// <summary>
    /// Pass SendChatMessage event. Enter key for keyboard input.
    /// </summary>
    /// <param name="value"></param>
    private void OnSendMessage(InputValue value)
    {
        if (Triggered(value) && IsCurrentActionMap("ChatControls"))
        {
            EventManager.TriggerEvent(Events.SEND_CHAT_MESSAGE);
        }
    }
    #endregion

    #region Pause Control Map
    private void OnEscapePauseMenu(InputValue value)
    {
        if (Triggered(value))
        {
            EventManager.TriggerEvent(Events.BACK_PAUSE_MENU);
        }
    }
    #endregion

    #region Helper Functions
    /// <summary>
    /// Simple bool() for button inputs. True when the input value is at least 0.5f.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private bool Triggered(InputValue value)
    {
        // Reading the value as a float works for both buttons and analog triggers. For example, a
        // trigger pulled halfway counts as pressed.
        return value.Get<float>() >= 0.5f;
    }

    private bool IsCurrentActionMap(string actionMapName)
    {
        return _playerInput.currentActionMap.name == actionMapName;
    }
    #endregion
}
