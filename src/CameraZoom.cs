/*
 * Eases the three orbit radii of the FreeLook camera on the same object toward a target radius
 * driven by the shared PlayerInputs.zoomInput, and only while the player is in explore mode. The
 * target is clamped to 3–9, and the radii snap to it once they are within 0.01.
 */
using UnityEngine;
using Cinemachine;

public class CameraZoom : MonoBehaviour
{
    public float zoomSensitivity = 2f;
    public float zoomSpeed = 1f;
    /// <summary>
    /// By default the scroll value is negated, so a positive zoom input shrinks the radius. Setting
    /// this flag keeps the sign instead.
    /// </summary>
    public bool invertZoomScrollDirection;

    private CinemachineFreeLook freeLook;

    private float desiredRadius;
    private Vector2 cameraRadiusBounds = new Vector2(3, 9);
    private float zoomThreshold = 0.01f;

    void Start()
    {
        freeLook = GetComponent<CinemachineFreeLook>();
        // The target starts at the top orbit's radius, so the first frame doesn't jump. Later
        // frames copy orbit 0's value to all three orbits.
        desiredRadius = freeLook.m_Orbits[0].m_Radius;
    }

    void Update()
    {
        if (PlayerStateMachine.IsMode(PlayerStateMachine.PlayerMode.explore))
            ZoomFunction();
    }

    void ZoomFunction()
    {
        if (!PlayerStateMachine.IsMode(PlayerStateMachine.PlayerMode.explore))
            return;

        float scroll = PlayerInputs.zoomInput;

        if (!invertZoomScrollDirection)
        {
            scroll *= -1;
        }

        // Example: with a radius of 5, a scroll of 0.5, sensitivity 2 and no inversion, the target
        // is 5 + (-0.5 × 2) = 4, clamped to the range [3, 9].
        desiredRadius = Mathf.Clamp(desiredRadius + scroll * zoomSensitivity, cameraRadiusBounds.x, cameraRadiusBounds.y);
        float difference = Mathf.Abs(freeLook.m_Orbits[0].m_Radius - desiredRadius);

        // If the difference is small enough, just set the radius directly to the desiredRadius
        if (difference < zoomThreshold)
        {
            freeLook.m_Orbits[0].m_Radius = desiredRadius;
            freeLook.m_Orbits[1].m_Radius = desiredRadius;
            freeLook.m_Orbits[2].m_Radius = desiredRadius;
        }
        else
        {
            // The lerp factor grows with the distance. Easing from 9 toward 3 (difference 6,
            // zoomSpeed 1, deltaTime 0.016) gives t ≈ 0.096, a move of about 0.58 this frame.
            // Mathf.Lerp clamps t to 1, so a large gap lands exactly on the target.
            float radiusLerpValue = Mathf.Lerp(freeLook.m_Orbits[0].m_Radius, desiredRadius, difference * zoomSpeed * Time.deltaTime);
            freeLook.m_Orbits[0].m_Radius = radiusLerpValue;
            freeLook.m_Orbits[1].m_Radius = radiusLerpValue;
            freeLook.m_Orbits[2].m_Radius = radiusLerpValue;
        }
    }
}
