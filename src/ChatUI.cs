/*
 * Drives the chat window. Opening shows the input field and close button, enlarges the output area
 * and unlocks the cursor, and closing reverses this. Open, close and send run from EventManager
 * events, and the buttons only raise those events, so keyboard and click share one path. Sending
 * forwards text to the local player's ChatBehaviour, and received messages arrive through the
 * static ChatBehaviour.OnMessageReceived and are appended to the output. The pause menu hides the
 * chat.
 */
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChatUI : MonoBehaviour
{
    #region Settings

    [SerializeField]
    private GameObject ChatInputObject;
    [SerializeField]
    private GameObject OpenChatButton;
    [SerializeField]
    private GameObject CloseChatButton;
    [SerializeField]
    private RectTransform ChatOutputScrollContainer;
    [SerializeField]
    private TMP_Text chatOutputText;

    // Player's chat behavior, to call its command function
    private ChatBehaviour _chatBehaviour;

    private TMP_InputField _chatInputText;

    // Values based on number of spaces in chat output text size
    private const float CHAT_OUTPUT_MENU_CLOSED_HEIGHT = 309.0f;
    private const float CHAT_OUTPUT_MENU_OPENED_HEIGHT = 12.0f;

    /// <summary>
    /// Tracks whether chat is open. The button handlers check it so they don't re-raise an event.
    /// </summary>
    private bool _chatMode;

    #endregion

    #region Unity Callbacks

    private void Start()
    {
        // CloseChat doesn't use _chatInputText, so it can run before the lookup. OpenChat does use
        // it.
        CloseChat();
        _chatInputText = ChatInputObject.GetComponent<TMP_InputField>();
        chatOutputText.text = string.Empty;

        // ChatBehaviour raises this once per received message.
        ChatBehaviour.OnMessageReceived += UpdateChatOutput;
    }

    private void OnEnable()
    {
        EventManager.StartListening(Events.OPEN_CHAT, OpenChat);
        EventManager.StartListening(Events.CLOSE_CHAT, CloseChat);
        EventManager.StartListening(Events.SEND_CHAT_MESSAGE, SendChatMessage);
        EventManager.StartListening(Events.OPEN_PAUSE_MENU, DisableChatUI);
        EventManager.StartListening(Events.CLOSE_PAUSE_MENU, EnableChatUI);
    }
    private void OnDisable()
    {
        EventManager.StopListening(Events.OPEN_CHAT, OpenChat);
        EventManager.StopListening(Events.CLOSE_CHAT, CloseChat);
        EventManager.StopListening(Events.SEND_CHAT_MESSAGE, SendChatMessage);
        EventManager.StopListening(Events.OPEN_PAUSE_MENU, DisableChatUI);
        EventManager.StopListening(Events.CLOSE_PAUSE_MENU, EnableChatUI);
    }

    private void OnDestroy()
    {
        ChatBehaviour.OnMessageReceived -= UpdateChatOutput;
    }
    #endregion

    #region Button Controls
    public void OpenChatOnClick()
    {
        // Same conditions as the keyboard path in InputReader.
        if (PlayerStateMachine.IsState(PlayerStateMachine.PlayerState.moveCycle) && !_chatMode)
        {
            EventManager.TriggerEvent(Events.OPEN_CHAT);
        }
    }

    public void CloseChatOnClick()
    {
        if (_chatMode)
        {
            EventManager.TriggerEvent(Events.CLOSE_CHAT);
        }
    }
    #endregion

    #region UI Visibility

    private void OpenChat()
    {
        // Clears leftover text. ActivateInputField below focuses the field so typing works at
        // once.
        _chatInputText.text = string.Empty;
        OpenChatButton.SetActive(false);
        ChatInputObject.SetActive(true);
        CloseChatButton.SetActive(true);
        ChatOutputScrollContainer.offsetMax = new Vector2(ChatOutputScrollContainer.offsetMax.x, -CHAT_OUTPUT_MENU_OPENED_HEIGHT);
        _chatInputText.ActivateInputField();

        _chatMode = true;

        // Unlocked for typing. InputReader switches to the chat map on the same event.
        Cursor.lockState = CursorLockMode.None;
    }

    private void CloseChat()
    {
        ChatInputObject.SetActive(false);
        CloseChatButton.SetActive(false);
        OpenChatButton.SetActive(true);
        ChatOutputScrollContainer.offsetMax = new Vector2(ChatOutputScrollContainer.offsetMax.x, -CHAT_OUTPUT_MENU_CLOSED_HEIGHT);

        _chatMode = false;

        Cursor.lockState = CursorLockMode.Locked;
    }
    #endregion


    /// <summary>
    /// If the chat window is open, pass the chat message to be passed to the player's ChatBehaviour, which sends out a message to the whole server.
    /// </summary>
    public void SendChatMessage()
    {
        string message = _chatInputText.text;

        // Blank or whitespace-only text is dropped, and the input is left unchanged.
        if (string.IsNullOrWhiteSpace(message))
        {
            return;
        }

        if (_chatBehaviour == null)
        {
            // Looked up from Mirror's NetworkClient.localPlayer on the first send and cached
            // afterwards.
            _chatBehaviour = NetworkClient.localPlayer.GetComponent<ChatBehaviour>();
        }

        if (_chatBehaviour != null)
        {
            _chatBehaviour.SendChatMessage(message);
        }
        else
        {
            Debug.Log("ChatUI: ChatBehaviour not assigned");
        }

        // Cleared and refocused, so the next message can be typed without clicking.
        _chatInputText.text = string.Empty;
        _chatInputText.ActivateInputField();
    }
    
    private void UpdateChatOutput(string message)
    {
        // One line per received message.
        chatOutputText.text += message + "\n";
    }

    private void EnableChatUI()
    {
        OpenChatButton.SetActive(true);
        ChatOutputScrollContainer.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the open button and the whole output area. The input field and close button are left
    /// as they are.
    /// </summary>
    private void DisableChatUI()
    {
        OpenChatButton.SetActive(false);
        ChatOutputScrollContainer.gameObject.SetActive(false);
    }
}
