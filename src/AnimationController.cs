/*
 * Drives the player's Animator from shared state. Each frame, Update copies AnimInputs values into
 * Animator parameters and writes the base layer's state info back. EventManager events feed the
 * rest: the mode event resets the explore and aiming bools. The jump, landing and falling events
 * all reach TriggerAnimatorState, which reads PlayerStateMachine.playerState and fires a
 * NetworkAnimator trigger.
 */
using UnityEngine;
using Mirror;

public class AnimationController : MonoBehaviour
{
    [SerializeField] private Animator animator;

    [SerializeField] private NetworkAnimator networkAnimator;

    private string[] AnimatorModeChangeTriggers = new string[] {
        "toggleAimingMode"
    };

    /// <summary>
    /// Every name here goes to the same handler, which picks the trigger from the current player
    /// state rather than from the event that fired.
    /// </summary>
    private string[] AnimatorStateChangeTriggers = new string[] {
        "jump",
        "landing",
        "falling"
    };

    /// <summary>
    /// Seconds compared with AnimInputs.fallTime in TriggerLanding: below the first a fall is
    /// ignored, below the second it lands softly, otherwise hard.
    /// </summary>
    [SerializeField] private float _fallCheckDelay = 0.2f;

    [SerializeField] private float _hardLandingFallCheckDelay = 0.3f;

    private void Start()
    {
        // Sets the mode bools once at start, because SetAnimatorMode otherwise runs only when a
        // mode-change event fires.
        SetAnimatorMode();
    }

    private void Update()
    {
        animator.SetBool("isGrounded", AnimInputs.isGrounded);
        animator.SetBool("isSprinting", AnimInputs.isSprinting);
        animator.SetFloat("fallTime", AnimInputs.fallTime);
        animator.SetFloat("walkSpeedMultiplier", AnimInputs.walkSpeedMultiplier);

        animator.SetFloat("Velocity", AnimInputs.Velocity);
        animator.SetFloat("VelocityX", AnimInputs.VelocityX);
        animator.SetFloat("VelocityZ", AnimInputs.VelocityZ);

        AnimInputs.animatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
    }

    private void OnEnable()
    {
        foreach (string trigger in AnimatorModeChangeTriggers)
        {
            EventManager.StartListening(trigger, SetAnimatorMode);
        }

        foreach (string trigger in AnimatorStateChangeTriggers)
        {
            EventManager.StartListening(trigger, TriggerAnimatorState);
        }
    }

    private void OnDisable()
    {
        foreach (string trigger in AnimatorModeChangeTriggers)
        {
            EventManager.StopListening(trigger, SetAnimatorMode);
        }

        foreach (string trigger in AnimatorStateChangeTriggers)
        {
            EventManager.StopListening(trigger, TriggerAnimatorState);
        }
    }

    //Triggers setting of Animator Mode
    private void SetAnimatorMode()
    {
        if (PlayerStateMachine.playerMode == PlayerStateMachine.PlayerMode.aiming)
        {
            animator.SetBool("PlayerModeExplore", false);
            animator.SetBool("PlayerModeAiming", true);
        }
        else
        {
            animator.SetBool("PlayerModeExplore", true);
            animator.SetBool("PlayerModeAiming", false);
        }
    }

    private void TriggerAnimatorState()
    {
        switch (PlayerStateMachine.playerState)
        {
            case PlayerStateMachine.PlayerState.falling:
                {
                    networkAnimator.SetTrigger("falling");
                    break;
                }
            case PlayerStateMachine.PlayerState.landing:
                {
                    TriggerLanding();
                    break;
                }
            // Any state other than falling or landing, including the one a jump event leaves,
            // fires the jump trigger.
            default:
                {
                    networkAnimator.SetTrigger("Jump");
                    break;
                }
        }
    }

    private void TriggerLanding()
    {
        // If the fall was too short, return to move cycle
        if (AnimInputs.fallTime < _fallCheckDelay)
        {
            PlayerStateMachine.SetState(PlayerStateMachine.PlayerState.moveCycle);
        }

        // Land normally
        else if (AnimInputs.fallTime < _hardLandingFallCheckDelay)
        {
            PlayerStateMachine.SetState(PlayerStateMachine.PlayerState.landing);
            networkAnimator.SetTrigger("softLanding");
        }

        // Land hard
        else
        {
            PlayerStateMachine.SetState(PlayerStateMachine.PlayerState.landing);
            networkAnimator.SetTrigger("hardLanding");
        }
    }
}
