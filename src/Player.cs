/*
 * Sets up a networked player object. On copies this client does not own, it strips the
 * authority-only parts. On the owned copy, it aims each mode camera in CameraController at the
 * matching look-at target and sends the lobby code name to the server. The server stores that name
 * in a SyncVar, whose hook writes it into the name tag on every client. Update moves the object
 * back to a network start position after it drops below a fixed height.
 */
using UnityEngine;
using Cinemachine;
using Steamworks;
using Mirror;
using TMPro;

public class Player : NetworkBehaviour
{
    /// <summary>
    /// These exist on every copy of the prefab, and Start destroys them on copies this client does
    /// not own, so only the local player's copy keeps them.
    /// </summary>
    [SerializeField] private Component[] ComponentsForPlayerAuthority;
    [SerializeField] private GameObject[] ObjectsForPlayerAuthority;
    [SerializeField] private InteractionDetector interactionDetector;

    [Header("Camera Targets")]
    public Transform CharacterModelToFollow;
    public CameraLookAtTarget[] cameraLookAtTargets;

    [Header("Player Info")]
    [SerializeField] private TMP_Text playerNameTagText;
    [SyncVar(hook = nameof(Hook_HandleCodeNameUpdated))] public string codeName;
    public MyNetworkManager networkManager { get; set; }

    private const int _respawnHeight = -15;

    [Client]
    private void Start()
    {
        // Authority Check
        if (!isOwned)
        {
            // Destroy all components in the list and then clear it
            foreach (Component component in ComponentsForPlayerAuthority)
            {
                Destroy(component);
            }
            // Array.Clear only nulls the entries, and the Destroy calls above take effect at the
            // end of the frame.
            System.Array.Clear(ComponentsForPlayerAuthority, 0, ComponentsForPlayerAuthority.Length);

            // Destroy all GameObjects in the list and then clear it
            foreach (GameObject obj in ObjectsForPlayerAuthority)
            {
                Destroy(obj);
            }
            System.Array.Clear(ObjectsForPlayerAuthority, 0, ObjectsForPlayerAuthority.Length);
            return;
        }

        // Setup Head References
        foreach (CameraLookAtTarget cameraLookAtTarget in cameraLookAtTargets)
        {
            // Targets are paired with cameras by mode name, and only the first matching camera is
            // set. A target whose name matches no camera stays unassigned.
            foreach (CameraController.CinemachineCamera cinemaCam in CameraController.Instance.cameras)
            {
                if (cinemaCam.cameraModeName == cameraLookAtTarget.cameraModeName)
                {
                    SetCameraTarget(cinemaCam.cameraObject, cameraLookAtTarget.lookAtTarget);
                    break;
                }
            }
        }

        // Set Name Via Command
        CmdSetPlayerName(SteamLobby.codeName);
    }

    private void Update()
    {
        // Respawn the player when they fall below the respawn height
        if (transform.position.y < _respawnHeight) RespawnPlayer();
    }

    private void RespawnPlayer()
    {
        // For example, a y of -15.5 is below -15, so the object jumps straight to the manager's
        // start position in one step.
        transform.position = MyNetworkManager.Instance.GetStartPosition().position;
    }

    private void SetCameraTarget(GameObject CameraObject, Transform lookAtTarget)
    {
        // A camera object with neither a free-look nor a virtual camera component is left
        // unchanged.
        if (CameraObject.GetComponent<CinemachineFreeLook>() != null)
        {
            CameraObject.GetComponent<CinemachineFreeLook>().Follow = CharacterModelToFollow;
            CameraObject.GetComponent<CinemachineFreeLook>().LookAt = lookAtTarget;
        }
        else if (CameraObject.GetComponent<CinemachineVirtualCamera>() != null)
        {
            CameraObject.GetComponent<CinemachineVirtualCamera>().Follow = CharacterModelToFollow;
            CameraObject.GetComponent<CinemachineVirtualCamera>().LookAt = lookAtTarget;
        }
    }

    [Command]
    private void CmdSetPlayerName(string newCodeName)
    {
        codeName = newCodeName;
    }

    // In order to make a hook run, it must accept parameters.
    // The first parameter is the old value, and the second parameter is the new value.
    private void Hook_HandleCodeNameUpdated(string oldCodeName, string newCodeName)
    {
        // Rich text is off so that markup typed into a name shows as literal text.
        playerNameTagText.richText = false;
        playerNameTagText.text = newCodeName;
    }

    [Command]
    public void InteractWithObject()
    {
        interactionDetector.currentVisibleInteractable.Interact();
    }

    [System.Serializable]
    public struct CameraLookAtTarget
    {
        public string cameraModeName;
        public Transform lookAtTarget;
    }
}
