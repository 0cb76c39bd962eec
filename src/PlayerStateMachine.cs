/*
 * Holds one global player mode and movement state as static fields, so every script reading it
 * sees the same values. Mode changes can also switch the active camera, whose name comes from
 * PlayerModeToString, so camera names must read "Explore", "Battle" or "Aiming". The IsState
 * overloads return true when the current state equals any of the given states.
 */
using UnityEngine;

public static class PlayerStateMachine
{
    public enum PlayerMode
    {
        explore,
        battle,
        aiming
    }

    public enum PlayerState
    {
        moveCycle,
        sprinting,
        jumping,
        falling,
        landing
    }

    public static PlayerMode playerMode;
    public static PlayerState playerState;


    #region Mode Functions

    public static void SetMode(PlayerMode mode, bool switchCamera = true)
    {
        playerMode = mode;
        if (switchCamera)
        {
            // The camera is looked up by the mode's display string, e.g. aiming switches to the
            // camera named "Aiming".
            CameraController.Instance.SwitchToCamera(PlayerModeToString());
        }
    }

    public static void ToggleMode(PlayerMode mode1, PlayerMode mode2, bool switchCamera = true)
    {
        // Any mode other than mode1 leads to mode1, e.g. ToggleMode(explore, aiming) called while
        // in battle sets explore.
        if (playerMode == mode1)
        {
            playerMode = mode2;
        }
        else
        {
            playerMode = mode1;
        }
        if (switchCamera)
        {
            CameraController.Instance.SwitchToCamera(PlayerModeToString());
        }
    }

    public static bool IsMode(PlayerMode mode)
    {
        return playerMode == mode;
    }

    #endregion


    #region State Functions

    public static void SetState(PlayerState state)
    {
        playerState = state;
    }

    /// <summary>
    /// Works the same way as ToggleMode: anything other than state1 leads to state1. No camera is
    /// involved.
    /// </summary>
    public static void ToggleState(PlayerState state1, PlayerState state2)
    {
        if (playerState == state1)
        {
            playerState = state2;
        }
        else
        {
            playerState = state1;
        }
    }

    public static bool IsState(PlayerState state)
    {
        return playerState == state;
    }

    public static bool IsState(PlayerState state1, PlayerState state2)
    {
        return playerState == state1 || playerState == state2;
    }

    public static bool IsState(PlayerState state1, PlayerState state2, PlayerState state3)
    {
        return playerState == state1 || playerState == state2 || playerState == state3;
    }

    #endregion


    #region Conversion Functions

    public static string PlayerModeToString()
    {
        switch (playerMode)
        {
            case PlayerMode.explore:
                return "Explore";
            case PlayerMode.battle:
                return "Battle";
            case PlayerMode.aiming:
                return "Aiming";
            default:
                return "Unknown";
        }
    }

    /// <summary>
    /// States without a case here, such as sprinting, return "Unknown".
    /// </summary>
    public static string PlayerStateToString()
    {
        switch (playerState)
        {
            case PlayerState.moveCycle:
                return "Move Cycle";
            case PlayerState.jumping:
                return "Jumping";
            case PlayerState.falling:
                return "Falling";
            case PlayerState.landing:
                return "Landing";
            default:
                return "Unknown";
        }
    }

    #endregion
}
