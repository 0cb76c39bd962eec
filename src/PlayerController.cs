/*
 * Drives the local character each frame from the shared PlayerStateMachine state. Grounded states
 * turn input and camera direction into a move vector and rotate the model. A failed ground raycast
 * switches to falling, touching ground switches to landing, and the end of the landing animation
 * returns to moveCycle. Gravity builds up in fallVelocity, which becomes the vertical part of the
 * move passed to CharacterController. Jumps arrive as the JUMP event, and a coroutine restores the
 * move state on touchdown, while AnimInputs receives the values the animator reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;

public class PlayerController : MonoBehaviour
{
    public float speed = 3;
    public float sprintSpeed = 2f;
    public float turnSpeed = 10;
    public float gravity = -20;
    public float jumpHeight = 1f;
    public float groundedDistance = 1.1f;

    private CharacterController characterController;

    private Vector3 moveDirection = Vector3.zero;
    private Vector3 cameraRight = Vector3.zero;
    private Vector3 cameraForward = Vector3.zero;

    private float fallStartTime;
    private float moveAnimationSpeed;

    private bool updateRotation;
    private float rotationFinishThreshold = 1f;
    private Quaternion desiredRotation;

    private bool landingAnimationFound = false;

    private float fallVelocity;

    private void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means a disabled controller does not
        // react to JUMP.
        EventManager.StartListening(Events.JUMP, JumpFunction);
    }

    private void OnDisable()
    {
        EventManager.StopListening(Events.JUMP, JumpFunction);
    }

    [Client]
    private void Start()
    {
        characterController = GetComponent<CharacterController>();

        // Setting explore mode also switches CameraController to the Explore camera.
        PlayerStateMachine.SetMode(PlayerStateMachine.PlayerMode.explore);
    }

    [Client]
    private void Update()
    {
        if (characterController.isGrounded && !PlayerStateMachine.IsState(PlayerStateMachine.PlayerState.jumping))
        {
            fallVelocity = 0f;
        }
        

        // When the ground raycast fails in a moving state, the state switches to falling, and the
        // start time is recorded for the falling branch to turn into fallTime.
        if (PlayerStateMachine.IsState(PlayerStateMachine.PlayerState.moveCycle, PlayerStateMachine.PlayerState.sprinting))
        {
            // Makes player walk normally
            AnimInputs.walkSpeedMultiplier = 1f;

            // Resets time since fall since the player is on the ground
            AnimInputs.fallTime = 0f;


            // Check to see if the player is close to the ground
            if (CloseToGround())
            {
                if (PlayerInputs.isSprinting)
                {
                    PlayerStateMachine.SetState(PlayerStateMachine.PlayerState.sprinting);
                }
                else
                {
                    PlayerStateMachine.SetState(PlayerStateMachine.PlayerState.moveCycle);
                }
                AnimInputs.isSprinting = PlayerInputs.isSprinting;

                MovementFunction();

                // Turns player to new direction
                UpdateRotation();
            }
            else
            {
                PlayerStateMachine.SetState(PlayerStateMachine.PlayerState.falling);
                fallStartTime = Time.time;
                EventManager.TriggerEvent(Events.FALLING);
            }
        }
        else if (PlayerStateMachine.IsState(PlayerStateMachine.PlayerState.falling))
        {
            // Makes player idle
            AnimInputs.walkSpeedMultiplier = 0f;
            // For example, a fall that began at 12.0 s, read at 12.75 s, gives 0.75.
            AnimInputs.fallTime = Time.time - fallStartTime;

            if (characterController.isGrounded)
            {
                PlayerStateMachine.SetState(PlayerStateMachine.PlayerState.landing);
                EventManager.TriggerEvent(Events.LANDING);
            }
        }
        else if (PlayerStateMachine.IsState(PlayerStateMachine.PlayerState.landing))
        {
            // Landing runs in two phases: first wait for the animator to enter a landing
            // animation, then wait for it to leave, and only then return to moveCycle.
            if (!landingAnimationFound)
            {
                if (AnimInputs.animatorStateInfo.IsName("HardLanding") || AnimInputs.animatorStateInfo.IsName("SoftLanding"))
                {
                    landingAnimationFound = true;
                }
            }
            else
            {
                if (!AnimInputs.animatorStateInfo.IsName("HardLanding") && !AnimInputs.animatorStateInfo.IsName("SoftLanding"))
                {
                    landingAnimationFound = false;
                    PlayerStateMachine.SetState(PlayerStateMachine.PlayerState.moveCycle);
                }
            }
        }


        // Gravity accumulates in every state: with gravity -20 and a 0.02 s frame, fallVelocity
        // drops by 0.4 per frame.
        fallVelocity += gravity * Time.deltaTime;
        moveDirection.y = fallVelocity;

        // Moves the player's character
        if (!PlayerStateMachine.IsState(PlayerStateMachine.PlayerState.landing))
        {
            // The vertical part is scaled by speed as well, so with speed 3 a fallVelocity of -4
            // moves 12 units per second down. The move is skipped while landing, so the character
            // holds still during the landing animation.
            characterController.Move(moveDirection * speed * Time.deltaTime);
        }

        AnimInputs.isGrounded = characterController.isGrounded;
    }

    /// <summary>
    /// Casts from the object's position straight down and reports true on any hit within
    /// groundedDistance, 1.1 units by default.
    /// </summary>
    private bool CloseToGround()
    {
        // Actually works better than characterController.isGrounded since it is fixed to the model's 
        // position rather than a set location on the ground
        return Physics.Raycast(transform.position, Vector3.down, groundedDistance);
    }

    private void MovementFunction()
    {
        float horizontalInput = 0f;
        float verticalInput = 0f;

        // Get Input
        if (!GameState.Instance.menuState)
        {
            horizontalInput = PlayerInputs.movementInput.x;
            verticalInput = PlayerInputs.movementInput.y;
        }


        // Calculate Velocity and Move Animation
        float inputSpeed = Mathf.Max(Mathf.Abs(horizontalInput), Mathf.Abs(verticalInput));
        // The step is per frame, so ramp time depends on frame rate: going from 0 to a full input
        // of 1 takes 100 frames.
        float changePerFrame = 0.01f;

        // inputSpeed is the larger axis, e.g. input (0.6, -0.8) gives 0.8. The clamps stop the
        // step overshooting it, so 0.795 rises to 0.8, not 0.805.
        if (inputSpeed > moveAnimationSpeed)
        {
            moveAnimationSpeed = Mathf.Clamp(moveAnimationSpeed + changePerFrame, 0f, inputSpeed);
        }
        else if (inputSpeed < moveAnimationSpeed)
        {
            moveAnimationSpeed = Mathf.Clamp(moveAnimationSpeed - changePerFrame, inputSpeed, 1f);
        }
        AnimInputs.Velocity = moveAnimationSpeed;
        AnimInputs.VelocityX = horizontalInput;
        AnimInputs.VelocityZ = verticalInput;

        // Move Character
        cameraForward = PlayerInputs.mainCameraTransform.forward;
        cameraRight = PlayerInputs.mainCameraTransform.right;
        // Flattening and normalizing keeps ground speed independent of camera pitch. A camera
        // looking straight down gives a zero forward vector, so vertical input then moves nothing.
        cameraForward.y = 0f;
        cameraRight.y = 0f;
        cameraForward = cameraForward.normalized;
        cameraRight = cameraRight.normalized;

        moveDirection = verticalInput * cameraForward + horizontalInput * cameraRight;

        if (PlayerStateMachine.IsState(PlayerStateMachine.PlayerState.sprinting))
        {
            moveDirection *= sprintSpeed;
        }

        // Turning in explore mode happens only with horizontal movement, which also keeps
        // LookRotation from getting a zero vector.
        if (moveDirection.x != 0f || moveDirection.z != 0f)
        {
            if (PlayerStateMachine.IsMode(PlayerStateMachine.PlayerMode.explore))
            {
                // Calculate Rotation But Dont Set Yet
                desiredRotation = Quaternion.LookRotation(moveDirection);
                updateRotation = true;
            }
        }

        // In aiming mode the character faces the flattened camera direction even while standing
        // still.
        if (PlayerStateMachine.IsMode(PlayerStateMachine.PlayerMode.aiming))
        {
            // Calculate Rotation But Dont Set Yet
            desiredRotation = Quaternion.LookRotation(cameraForward);
            updateRotation = true;
        }
    }

    private void UpdateRotation()
    {
        if (!updateRotation)
        {
            return;
        }

        // Each frame covers a fraction of the remaining angle, e.g. 0.016 s × 10 gives 16%, then
        // snaps once within 1 degree.
        transform.rotation = Quaternion.Lerp(transform.rotation, desiredRotation, Time.deltaTime * turnSpeed);

        if (Mathf.Abs(Quaternion.Angle(transform.rotation, desiredRotation)) < rotationFinishThreshold)
        {
            transform.rotation = desiredRotation;
        }

        // Clearing the flag means the turn continues only on frames where MovementFunction asks
        // for it again.
        updateRotation = false;
    }

    /// <summary>
    /// Adds an upward speed of sqrt(jumpHeight × -gravity), about 4.47 with defaults, on top of the
    /// current fallVelocity.
    /// </summary>
    private void JumpFunction()
    {
        // Add Velocity to the Fall Velocity
        fallVelocity += Mathf.Sqrt(jumpHeight * -1f * gravity);

        StartCoroutine("Jumping");
    }

    IEnumerator Jumping()
    {
        // Waiting one frame lets the controller leave the ground first; otherwise the grounded
        // wait would pass at once.
        yield return null;

        yield return new WaitUntil(() => characterController.isGrounded == true);

        // Switch to Correct Movement Mode When Landing
        if (PlayerInputs.isSprinting)
        {
            PlayerStateMachine.SetState(PlayerStateMachine.PlayerState.sprinting);
        }
        else
        {
            PlayerStateMachine.SetState(PlayerStateMachine.PlayerState.moveCycle);
        }

        yield return null;
    }
}
