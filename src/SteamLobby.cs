/*
 * Runs the title menu's host and join flow over Steam lobbies. To host, it checks the code name
 * and asks Steam for a lobby. OnLobbyCreated then stores the host's Steam ID as lobby data, turns
 * the lobby ID into a short join code and starts the Mirror host. Joining by typed code or by
 * invite ends in OnLobbyEnter, which reads that stored ID into the network address and starts the
 * client. The static joinCode is also read by the pause menu and cleared by the quit pop-up.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using Mirror;
using System.Text.RegularExpressions;
using System.Linq;
using Steamworks;

public class SteamLobby : MonoBehaviour
{
    [SerializeField] private GameObject CodeNameInputButton;

    [SerializeField] private GameObject JoinCodeInputButton;

    [SerializeField] private TMP_InputField codeNameInputField;

    [SerializeField] private TMP_Text codeNameWarningText;

    [SerializeField] private TMP_InputField joinCodeInputField;

    [SerializeField] private TMP_Text joinCodeWarningText;

    public static CSteamID lobbyID { get; private set; }

    /// <summary>
    /// Created in Start only when Steam is initialized, so without Steam none of the lobby handlers
    /// run.
    /// </summary>
    protected Callback<LobbyCreated_t> LobbyCreated;
    protected Callback<GameLobbyJoinRequested_t> LobbyJoinRequest;
    protected Callback<LobbyEnter_t> LobbyEnter;

    private MenuManager menuManager;

    public static string joinCode { get; set; }

    public static string codeName { get; private set; }

    /// <summary>
    /// Passed to CreateLobby, so hosted lobbies are friends-only.
    /// </summary>
    private ELobbyType _lobbyJoinMode = ELobbyType.k_ELobbyTypeFriendsOnly;

    /// <summary>
    /// Lobby data key under which the host publishes its Steam ID and clients read it in
    /// OnLobbyEnter.
    /// </summary>
    private const string HOST_ADDRESS_KEY = "HostAddress";

    private void Start()
    {
        menuManager = GetComponent<MenuManager>();
        menuManager.OpenMenu("main");

        codeNameWarningText.text = string.Empty;
        joinCodeWarningText.text = string.Empty;

        joinCode = string.Empty;

        if (!SteamManager.Initialized)
        {
            return;
        }

        LobbyCreated = Callback<LobbyCreated_t>.Create(OnLobbyCreated);
        LobbyJoinRequest = Callback<GameLobbyJoinRequested_t>.Create(OnLobbyJoinRequest);
        LobbyEnter = Callback<LobbyEnter_t>.Create(OnLobbyEnter);
    }

    public void CodeNameInputOnClick()
    {
        codeNameInputField.Select();
    }

    public void CodeNameInputOnEndEdit()
    {
        // With a gamepad, focus returns to the input's button after editing so menu navigation
        // continues.
        if (PlayerInputs.GamepadIsActive())
        {
            EventSystem.current.SetSelectedGameObject(CodeNameInputButton);
        }
    }

    public void JoinCodeInputOnClick()
    {
        joinCodeInputField.Select();
    }

    public void JoinCodeInputOnEndEdit()
    {
        if (PlayerInputs.GamepadIsActive())
        {
            EventSystem.current.SetSelectedGameObject(JoinCodeInputButton);
        }
    }

    public void HostSessionOnClick()
    {
        if (!CodeNameIsValid())
        {
            return;
        }

        // Cleared so that OnLobbyCreated treats the next callback as the first one for this
        // request.
        joinCode = string.Empty;
        SteamMatchmaking.CreateLobby(_lobbyJoinMode, MyNetworkManager.Instance.maxConnections);
    }

    public void JoinSessionOnClick()
    {
        if (!CodeNameIsValid())
        {
            return;
        }

        menuManager.OpenMenu("join");
    }

    public void EnterJoinCodeOnClick()
    {
        joinCode = joinCodeInputField.text;
        string decodedJoinCode = DecodeJoinCode(joinCode);

        if (joinCode.Length == 0)
        {
            Debug.Log("Please enter a join code from the host to join the session.");
            joinCodeWarningText.text = "Please enter a join code from the host to join the session.";
            return;
        }

        CSteamID steamIDLobby;
        try
        {
            // For example, the code "21" decodes to "125" and becomes lobby ID 125; text that does
            // not parse as a ulong lands in the catch.
            steamIDLobby = new CSteamID(ulong.Parse(decodedJoinCode));
            Debug.Log("Parsing successful, raw joinID: " + steamIDLobby);
        }
        catch
        {
            Debug.Log("Not a valid join code.");
            joinCodeWarningText.text = "Not a valid join code.";
            return;
        }

        // IsLobby rejects IDs that parse but are not of the lobby type, before any join is
        // attempted.
        if (!steamIDLobby.IsLobby())
        {
            Debug.Log("Not a valid join code.");
            Debug.Log("ID is not lobby...");
            joinCodeWarningText.text = "Not a valid join code.";
            return;
        }

        joinCodeWarningText.text = string.Empty;

        try
        {
            // Joining completes later; the connection to the host starts in OnLobbyEnter when
            // Steam reports entry.
            SteamMatchmaking.JoinLobby(steamIDLobby);
        }
        catch
        {
            Debug.Log("Not a valid join code.");
            Debug.Log("ID is not lobby...");
            joinCodeWarningText.text = "Not a valid join code.";
        }
    }

    public void BackFromJoinMenuOnClick()
    {
        joinCodeInputField.text = string.Empty;
        joinCodeWarningText.text = string.Empty;

        menuManager.OpenMenu("main");
    }

    private void OnLobbyCreated(LobbyCreated_t callback)
    {
        // A non-empty joinCode means this request was already handled, so a repeat callback is
        // ignored.
        if (joinCode != string.Empty)
        {
            Debug.Log("OnLobbyCreated callback duplicate... stopping it");
            return;
        }

        if (callback.m_eResult != EResult.k_EResultOK)
        {
            Debug.Log("SteamLobby: Lobby creation error");
            Debug.Log("Error data: " + callback.m_eResult);
            return;
        }

        lobbyID = new CSteamID(callback.m_ulSteamIDLobby);
        // The host's own Steam ID becomes the address clients put into Mirror's networkAddress.
        SteamMatchmaking.SetLobbyData(lobbyID, HOST_ADDRESS_KEY, SteamUser.GetSteamID().ToString());
        joinCode = EncodeJoinCode(lobbyID.ToString());
        Debug.Log("New lobby ID: " + lobbyID + ", processed join code ID: " + joinCode);
        MyNetworkManager.Instance.StartHost();
    }

    private void OnLobbyJoinRequest(GameLobbyJoinRequested_t callback)
    {
        if (CodeNameIsValid())
        {
            SteamMatchmaking.JoinLobby(callback.m_steamIDLobby);
        }
        else
        {
            Debug.Log("Need a code name to join");
        }
    }

    private void OnLobbyEnter(LobbyEnter_t callback)
    {
        // The host also enters its own lobby, but StartHost has already run for it.
        if (NetworkServer.active)
        {
            // host does not need to follow through from here
            return;
        }

        lobbyID = new CSteamID(callback.m_ulSteamIDLobby);
        MyNetworkManager.Instance.networkAddress = SteamMatchmaking.GetLobbyData(lobbyID, HOST_ADDRESS_KEY);
        MyNetworkManager.Instance.StartClient();
    }

    private bool CodeNameIsValid()
    {
        // Stores the field text in the static codeName even when validation then fails.
        codeName = codeNameInputField.text;

        if (codeName.Length == 0)
        {
            Debug.Log("Please enter your code name.");
            codeNameWarningText.text = "Please enter your code name.";
            return false;
        }

        // Only ASCII letters, digits and spaces pass, so "Agent 7" is accepted and "Agent_7" is
        // rejected.
        Regex r = new(@"^[a-zA-Z0-9 ]*$");
        if (!r.IsMatch(codeName))
        {
            Debug.Log("Your code name cannot have any special characters.");
            codeNameWarningText.text = "Your code name cannot have any special characters.";
            return false;
        }

        return true;
    }

    /// <summary>
    /// Digit alphabet for base 62: a character's index is its value, so '0' is 0, 'A' is 10 and 'z'
    /// is 61.
    /// </summary>
    private const string STRING_BASE =
                "0123456789" +
                "ABCDEFGHIJKLMNOPQRSTUVWXYZ" +
                "abcdefghijklmnopqrstuvwxyz";

    private static string DecodeJoinCode(string oldNumber)
    {
        long newNumber = 0;
        long placeValue = 1;
        // Read right to left, each digit's index is multiplied by 62 raised to its position: "21"
        // gives 1*1 + 2*62 = 125.
        foreach (char c in oldNumber.ToCharArray().Reverse())
        {
            long index = STRING_BASE.IndexOf(c);
            newNumber += index * placeValue;
            placeValue *= STRING_BASE.Length;
        }
        return newNumber.ToString();
    }

    private string EncodeJoinCode(string oldNumberString)
    {
        long oldNumber = long.Parse(oldNumberString);
        string newNumberString = "";
        int targetBase = STRING_BASE.Length;

        // Repeated division by 62 prepends the remainder's digit: 125 gives remainder 1 and then
        // 2, so "21". An input of 0 yields an empty string.
        while (oldNumber != 0)
        {
            int remainder = (int)(oldNumber % targetBase);
            oldNumber /= targetBase;
            newNumberString = STRING_BASE.Substring(remainder, 1) + newNumberString;
        }

        return newNumberString;
    }
}
