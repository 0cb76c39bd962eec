/*
 * Static values shared between movement code and animation: PlayerController writes these each
 * frame and reads animatorStateInfo back.
 */
using UnityEngine;

public static class AnimInputs
{
    public static AnimatorStateInfo animatorStateInfo;

    public static bool isGrounded = false;
    public static bool isSprinting = false;

    public static float fallTime = 0f;
    public static float walkSpeedMultiplier = 1f;
    public static float Velocity = 0f;
    public static float VelocityX = 0f;
    public static float VelocityZ = 0f;
}
