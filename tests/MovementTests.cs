/*
 * Checks movement, jumping, landing, zoom and camera modes in a hosted session by driving example
 * commands and reading back the player transform, the static PlayerStateMachine fields and the
 * Cinemachine cameras. Positions are matched to two decimals against a walking speed of about 3.06
 * units per second.
 */
using UnityEngine;
using Xunit;

public class MovementTests : GameTest
{
    public MovementTests() => Host();

    /// <summary>
    /// Heading in degrees, measured from +z towards +x and shifted into 0 to 360.
    /// </summary>
    static float Yaw => (Mathf.Rad2Deg * System.MathF.Atan2(Me.forward.x, Me.forward.z) + 360f) % 360f;

    [Fact]
    public void WalksAndSprintsRelativeToCameraTurningToMovement()
    {
        Assert.Contains("Main Camera pos=(0.00, 1.00, -5.00) yaw=0.00", Example.Look());
        Do("mouse 5 0", "Move 0 1", "wait 1", "Move 0 0");
        // The camera turned 65°, so a second of forward input walks 3.06 units along 65°: 3.06 ×
        // sin 65° ≈ 2.77 on x and 3.06 × cos 65° ≈ 1.29 on z.
        Assert.Equal(2.77f, Me.position.x, 2);
        Assert.Equal(1.29f, Me.position.z, 2);
        Assert.Equal(65f, Yaw, 1);
        // The main camera trails 5 units behind on the same heading: 2.77 − 5 × sin 65° ≈ −1.76
        // and 1.29 − 5 × cos 65° ≈ −0.82.
        Assert.Contains("Main Camera pos=(-1.76, 1.00, -0.82) yaw=65.00", Example.Look());
        Do("Sprint 1", "Move 1 0", "wait 1", "Move 0 0", "Sprint 0");
        Assert.Equal(2.77f + 6.12f * System.MathF.Sin(155 * Mathf.Deg2Rad), Me.position.x, 2);
        Assert.Equal(155f, Yaw, 1);
    }

    [Fact]
    public void JumpsOnceAndLandsBackInMoveCycle()
    {
        Do("Jump", "wait 0.1");
        Assert.True(Me.position.y > 1.5f);
        Assert.Equal(PlayerStateMachine.PlayerState.jumping, PlayerStateMachine.playerState);
        float peak = 0;
        // A second Jump in mid-air does not jump again, so the peak stays between 2 and 2.5 and
        // the player lands back at height 1.
        Do("Jump");
        for (int i = 0; i < 50; i++) { Engine.Frame(); peak = Mathf.Max(peak, Me.position.y); }
        Assert.InRange(peak, 2f, 2.5f);
        Assert.Equal(1f, Me.position.y, 2);
        Assert.Equal(PlayerStateMachine.PlayerState.moveCycle, PlayerStateMachine.playerState);
    }

    [Theory]
    [InlineData(0.1f, PlayerStateMachine.PlayerState.moveCycle, "Idle")]
    [InlineData(0.25f, PlayerStateMachine.PlayerState.landing, "SoftLanding")]
    [InlineData(1f, PlayerStateMachine.PlayerState.landing, "HardLanding")]
    public void LandingFollowsFallTime(float fallTime, PlayerStateMachine.PlayerState state, string animation)
    {
        // Forces the landing state and a fall time, then fires the landing event: a short fall
        // goes straight to moveCycle, and longer ones pick a soft or hard landing.
        PlayerStateMachine.SetState(PlayerStateMachine.PlayerState.landing);
        AnimInputs.fallTime = fallTime;
        EventManager.TriggerEvent(Events.LANDING);
        Assert.Equal(state, PlayerStateMachine.playerState);
        Assert.True(Me.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(animation));
    }

    [Fact]
    public void FallsOffTheEdgeAndRespawnsWithHardLanding()
    {
        // Walking +x for 3.9 s takes the player off the ground; 0.7 s later it is back near the
        // start at height 1 in a hard landing.
        Do("Move 1 0", "wait 3.9");
        Assert.Equal(PlayerStateMachine.PlayerState.falling, PlayerStateMachine.playerState);
        Do("wait 0.7");
        Assert.True(Me.position.x < 1f);
        Assert.Equal(1f, Me.position.y, 2);
        Assert.Equal(PlayerStateMachine.PlayerState.landing, PlayerStateMachine.playerState);
        Assert.Contains("anim=HardLanding", Example.Look());
        Do("Move 0 0", "wait 2");
        Assert.Equal(PlayerStateMachine.PlayerState.moveCycle, PlayerStateMachine.playerState);
        Assert.True(Me.position.x < 1f);
    }

    [Fact]
    public void ZoomStaysWithinThreeToNineAndOnlyInExploreMode()
    {
        Do("Zoom 120", "Zoom 0", "wait 2");
        // Zoom sets all three orbits to one radius, which the last assert relies on, and keeps it
        // between 3 and 9.
        Assert.InRange(Explore.m_Orbits[0].m_Radius, 3f, 4f);
        Do("Zoom 1200", "Zoom 0", "wait 10");
        Assert.InRange(Explore.m_Orbits[2].m_Radius, 3f, 3.1f);
        Do("Zoom -1200", "Zoom 0", "wait 10");
        float radius = Explore.m_Orbits[1].m_Radius;
        Assert.InRange(radius, 8.9f, 9f);
        PlayerStateMachine.SetMode(PlayerStateMachine.PlayerMode.aiming, false);
        Do("Zoom 120", "Zoom 0", "wait 1");
        Assert.Equal(radius, Explore.m_Orbits[0].m_Radius);
    }

    [Fact]
    public void AimingModeSwitchesCamerasAndBack()
    {
        Do("Move 1 0", "wait 1", "Move 0 0", "ToggleAimingMode");
        Assert.True(Shown("AimingCam"));
        Assert.False(Shown("ExploreCam"));
        Assert.Equal(PlayerStateMachine.PlayerMode.aiming, PlayerStateMachine.playerMode);
        Do("Move 1 0", "wait 1", "Move 0 0");
        // In aiming mode, sideways input strafes along −z while the player keeps facing 90°. The
        // camera sits 3 units behind, so its x is 3.06 − 3 = 0.06.
        Assert.Equal(-3.06f, Me.position.z, 2);
        Assert.Equal(90f, Yaw, 1);
        Assert.Contains("Main Camera pos=(0.06, 1.00, -3.06) yaw=90.00", Example.Look());
        Do("ToggleAimingMode");
        Assert.True(Shown("ExploreCam"));
        Assert.False(Shown("AimingCam"));
        Assert.Equal(PlayerStateMachine.PlayerMode.explore, PlayerStateMachine.playerMode);
    }

    [Fact]
    public void ModeCamerasAreFoundByModeName()
    {
        // A mode's camera is found by the mode's name; battle has none, so an error is printed and
        // both known cameras are off.
        string output = Printed(() => PlayerStateMachine.SetMode(PlayerStateMachine.PlayerMode.battle));
        Assert.Contains("Cannot find camera \"Battle\"", output);
        Assert.False(Shown("ExploreCam") || Shown("AimingCam"));
        PlayerStateMachine.ToggleMode(PlayerStateMachine.PlayerMode.explore, PlayerStateMachine.PlayerMode.aiming);
        Assert.Equal(PlayerStateMachine.PlayerMode.explore, PlayerStateMachine.playerMode);
        Assert.True(Shown("ExploreCam"));
    }

    [Fact]
    public void RightStickTurnsCameraOnlyWithGamepad()
    {
        Do("CameraRotate 1 0", "wait 1", "CameraRotate 0 0");
        Assert.Equal(0f, Explore.m_XAxis.Value);
        Do("gamepad", "CameraRotate 1 0", "wait 1", "CameraRotate 0 0");
        // 51 × 3.25 is 51 equal steps of 3.25, which is the default right-stick sensitivity of 650
        // divided by 200.
        Assert.Equal(51 * 3.25f, Explore.m_XAxis.Value, 2);
    }

    [Fact]
    public void CursorLockToggleFreezesAndRestoresLookSpeeds()
    {
        Do("CursorLockToggle 1", "mouse 5 1");
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal(0f, Explore.m_XAxis.Value);
        Assert.Equal(0f, Explore.m_YAxis.Value);
        Do("CursorLockToggle 0", "mouse 5 1", "mouse 0 5");
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // 5 × 650 × 0.02 = 65 on X, while Y would reach 0.4 + 2 = 2.4 and is held at 1.
        Assert.Equal(65f, Explore.m_XAxis.Value, 2);
        Assert.Equal(1f, Explore.m_YAxis.Value);
    }
}
