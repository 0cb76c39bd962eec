/*
 * Switches which Cinemachine camera drives the view, either by raising one camera's priority or by
 * activating one camera object and deactivating the rest, and keeps the static
 * PlayerInputs.mainCameraTransform pointed at the main camera. It subscribes to the EventManager's
 * chat and pause-menu events. Opening either one zeroes the active FreeLook's axis speeds and
 * disables its CameraZoom, and closing either one restores the speeds from PlayerPrefs. While a
 * gamepad is active, FixedUpdate adds right-stick input to the active FreeLook axes. Awake picks
 * the starting camera so that ActiveCamera is set before these handlers read it.
 */
using UnityEngine;
using Cinemachine;
using TMPro;

public class CameraController : MonoBehaviour
{
    [Tooltip("Determines camera switching via priority or by setting active/inactive")]
    public bool switchCamerasViaPriority;
    public GameObject MainCamera;
    public CinemachineCamera[] cameras;
    /// <summary>
    /// Matched against cameraModeName in Awake. A name with no match only logs a message.
    /// </summary>
    public string startingCamera;
    [HideInInspector]
    public static CameraController Instance;

    /// <summary>
    /// Assigned only by the two switch methods. FixedUpdate and ToggleCameraComponents call
    /// GetComponent on it, so it has to be assigned before they run.
    /// </summary>
    private GameObject ActiveCamera; // Track which camera is active
    private Transform _mainCameraTransform; // Member variable to store cached main camera transform

    private const int ACTIVE_CAMERA_PRIORITY = 11;
    private const int INACTIVE_CAMERA_PRIORITY = 10;

    // Right stick follow camera override variables
    private float rightStickSpeedX;
    private float rightStickSpeedY;

    [System.Serializable]
    public struct CinemachineCamera
    {
        public string cameraModeName;
        public GameObject cameraObject;
    }

    private void Awake()
    {
        // If there is not already an instance of CameraController, make this the instance.
        if (Instance == null)
        {
            Instance = this;
        }
        // If an instance already exists, destroy this duplicate.
        else
        {
            Destroy(this);
        }

        SwitchToCamera(startingCamera);
    }

    private void OnEnable()
    {
        // Pause and chat share the same handlers, so any open freezes look input and any close
        // restores it.
        EventManager.StartListening(Events.OPEN_PAUSE_MENU, DisableCameraComponents);
        EventManager.StartListening(Events.CLOSE_PAUSE_MENU, EnableCameraComponents);
        EventManager.StartListening(Events.OPEN_CHAT, DisableCameraComponents);
        EventManager.StartListening(Events.CLOSE_CHAT, EnableCameraComponents);
    }

    private void OnDisable()
    {
        EventManager.StopListening(Events.OPEN_PAUSE_MENU, DisableCameraComponents);
        EventManager.StopListening(Events.CLOSE_PAUSE_MENU, EnableCameraComponents);
        EventManager.StopListening(Events.OPEN_CHAT, DisableCameraComponents);
        EventManager.StopListening(Events.CLOSE_CHAT, EnableCameraComponents);
    }

    private void Start()
    {
        _mainCameraTransform = MainCamera.transform; 
        // PlayerInputs.mainCameraTransform is static shared state, and Update rewrites it every
        // frame, overwriting any other value written to it.
        PlayerInputs.mainCameraTransform = _mainCameraTransform; 
    }

    private void Update()
    {
        PlayerInputs.mainCameraTransform = _mainCameraTransform; 
    }

    private void FixedUpdate()
    {
        // Runs only when the active camera has a FreeLook and a gamepad is in use.
        if (ActiveCamera.GetComponent<CinemachineFreeLook>() != null && PlayerInputs.GamepadIsActive())
        {
            // Example: an X sensitivity of 100 gives 0.5, so a full stick adds 0.5 per fixed step.
            // A Y sensitivity of 100 gives -0.25, and the negative divisor flips the vertical
            // direction. The rate follows the fixed timestep, not the frame rate.
            rightStickSpeedX = PlayerPrefs.GetFloat(Options.RIGHT_STICK_SENSITIVITY_X) / 200f;
            rightStickSpeedY = PlayerPrefs.GetFloat(Options.RIGHT_STICK_SENSITIVITY_Y) / -400f;
            ActiveCamera.GetComponent<CinemachineFreeLook>().m_XAxis.Value += PlayerInputs.gamepadRightStick.x * rightStickSpeedX;
            ActiveCamera.GetComponent<CinemachineFreeLook>().m_YAxis.Value += PlayerInputs.gamepadRightStick.y * rightStickSpeedY;
        }
    }

    public void SwitchToCamera(string cameraName)
    {
        if (switchCamerasViaPriority)
        {
            SwitchToCameraViaPriority(cameraName);
        }
        else
        {
            SwitchToCameraViaActivation(cameraName);
        }
    }

    private void SwitchToCameraViaActivation(string cameraName)
    {
        // Every entry whose name matches is activated, so duplicate names leave several active,
        // and the last one becomes ActiveCamera. EnableCameraComponents reapplies the saved mouse
        // speeds to the newly active camera.
        bool foundCamera = false;

        foreach (CinemachineCamera camera in cameras)
        {
            if (camera.cameraModeName == cameraName)
            {
                camera.cameraObject.SetActive(true);
                ActiveCamera = camera.cameraObject;
                EnableCameraComponents();
                foundCamera = true;
            }
            else
            {
                camera.cameraObject.SetActive(false);
            }
        }

        if (!foundCamera)
        {
            Debug.Log("CameraController: Cannot find camera \"" + cameraName + "\"");
        }
    }

    private void SwitchToCameraViaPriority(string cameraName)
    {
        bool foundCamera = false;

        foreach (CinemachineCamera camera in cameras)
        {
            // The foundCamera check gives priority 11 only to the first match, so later duplicates
            // get 10.
            if (!foundCamera && camera.cameraModeName == cameraName)
            {
                SetCameraPriority(camera.cameraObject, ACTIVE_CAMERA_PRIORITY);
                ActiveCamera = camera.cameraObject;
                foundCamera = true;
            }
            else
            {
                SetCameraPriority(camera.cameraObject, INACTIVE_CAMERA_PRIORITY);
            }
        }

        if (!foundCamera)
        {
            Debug.Log("CameraController: Cannot find camera \"" + cameraName + "\"");
        }
    }

    /// <summary>
    /// FreeLook is checked first. An object with neither component keeps its priority unchanged.
    /// </summary>
    private void SetCameraPriority(GameObject cameraObject, int priorityValue)
    {
        if (cameraObject.GetComponent<CinemachineFreeLook>() != null)
        {
            cameraObject.GetComponent<CinemachineFreeLook>().Priority = priorityValue;
        }
        else if (cameraObject.GetComponent<CinemachineVirtualCamera>() != null)
        {
            cameraObject.GetComponent<CinemachineVirtualCamera>().Priority = priorityValue;
        }
    }

    public void EnableCameraComponents()
    {
        ToggleCameraComponents(true);
    }

    public void DisableCameraComponents()
    {
        ToggleCameraComponents(false);
    }

    /// <summary>
    /// Only the current ActiveCamera is touched. A max speed of zero stops the FreeLook axes from
    /// responding while keeping the current angles. Enabling reads MOUSE_SENSITIVITY_X/Y from
    /// PlayerPrefs, which InitializePlayerPrefs fills with defaults. CameraZoom's enabled flag
    /// follows the same switch.
    /// </summary>
    private void ToggleCameraComponents(bool enable)
    {
        if (ActiveCamera.GetComponent<CinemachineFreeLook>() != null)
        {
            if (enable)
            {
                ActiveCamera.GetComponent<CinemachineFreeLook>().m_XAxis.m_MaxSpeed = PlayerPrefs.GetFloat(Options.MOUSE_SENSITIVITY_X);
                ActiveCamera.GetComponent<CinemachineFreeLook>().m_YAxis.m_MaxSpeed = PlayerPrefs.GetFloat(Options.MOUSE_SENSITIVITY_Y);
            }
            else
            {
                ActiveCamera.GetComponent<CinemachineFreeLook>().m_XAxis.m_MaxSpeed = 0;
                ActiveCamera.GetComponent<CinemachineFreeLook>().m_YAxis.m_MaxSpeed = 0;
            }

        }

        if (ActiveCamera.GetComponent<CameraZoom>() != null)
        {
            ActiveCamera.GetComponent<CameraZoom>().enabled = enable;
        }
    }
}
