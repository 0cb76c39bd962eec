/*
 * Static input values and action map and control scheme names, shared across scripts, plus two
 * helpers for gamepad presence and button thresholds.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public static class PlayerInputs
{
    // Control Schemes
    public const string CONTROL_SCHEME_KEYBOARD_MOUSE = "Mouse and Keyboard";
    public const string CONTROL_SCHEME_GAMEPAD = "Gamepad";

    // Action Maps
    public const string ACTION_MAP_PLAYER = "PlayerControls";
    public const string ACTION_MAP_CHAT = "ChatControls";
    public const string ACTION_MAP_PAUSE_MENU = "PauseMenuControls";

    public static Transform mainCameraTransform;

    // Movement Inputs
    public static Vector2 movementInput = Vector2.zero;
    public static Vector2 gamepadRightStick = Vector2.zero;
    public static bool isSprinting = false;
    public static float zoomInput = 0f;


    #region Functions

    public static bool GamepadIsActive()
    {
        // This is true whenever any gamepad is connected, whether or not it is being used.
        return Gamepad.all.Count > 0;
    }

    public static bool Triggered(InputValue value)
    {
        // Counts as pressed at half travel or more, so 0.3 is false and 0.5 is true.
        return value.Get<float>() >= 0.5f;
    }

    #endregion
}
