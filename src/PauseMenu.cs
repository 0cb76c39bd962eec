/*
 * Opens and closes the pause menu on EventManager events, unlocking the cursor while it is open
 * and locking it on close. The options and quit sub-menus are spawned under the container and
 * remembered, so the back event closes the topmost one before closing the menu itself.
 */
using TMPro;
using UnityEngine;

public class PauseMenu : MonoBehaviour
{
    [SerializeField] private GameObject PauseMenuContainer;

    [SerializeField] private TMP_Text joinCodeText;

    [SerializeField] private GameObject QuitPopUpMenuPrefab;

    [SerializeField] private GameObject OptionsMenuPrefab;

    private GameObject _QuitPopUpMenuInstance;

    private GameObject _OptionsMenuInstance;

    private bool _joinCodeDisplayed;

    private void Start()
    {
        PauseMenuContainer.SetActive(false);
    }

    private void OnEnable()
    {
        EventManager.StartListening(Events.OPEN_PAUSE_MENU, OpenPauseMenu);
        EventManager.StartListening(Events.BACK_PAUSE_MENU, BackInPauseMenu);
    }

    private void OnDisable()
    {
        EventManager.StopListening(Events.OPEN_PAUSE_MENU, OpenPauseMenu);
        EventManager.StopListening(Events.BACK_PAUSE_MENU, BackInPauseMenu);
    }

    public void CopyJoinCodeOnClick()
    {
        // TextEditor serves only to put the join code on the system clipboard through SelectAll
        // and Copy.
        TextEditor te = new()
        {
            text = SteamLobby.joinCode
        };
        te.SelectAll();
        te.Copy();

        Debug.Log("Join code copied");
    }

    public void OptionsOnClick()
    {
        _OptionsMenuInstance = Instantiate(OptionsMenuPrefab, PauseMenuContainer.transform);
    }

    public void QuitOnClick()
    {
        _QuitPopUpMenuInstance = Instantiate(QuitPopUpMenuPrefab, PauseMenuContainer.transform);
    }

    /// <summary>
    /// The quit pop-up closes first, then the options menu. Only when neither exists is
    /// CLOSE_PAUSE_MENU raised and the menu hidden.
    /// </summary>
    public void BackInPauseMenu()
    {
        if (_QuitPopUpMenuInstance != null)
        {
            Destroy(_QuitPopUpMenuInstance);
        }
        else if (_OptionsMenuInstance != null)
        {
            Destroy(_OptionsMenuInstance);
        }
        else
        {
            EventManager.TriggerEvent(Events.CLOSE_PAUSE_MENU);
            ClosePauseMenu();
        }
    }

    private void OpenPauseMenu()
    {
        // The join code label is filled on the first open only; later changes to
        // SteamLobby.joinCode are not shown.
        if (!_joinCodeDisplayed)
        {
            joinCodeText.text = $"Join Code: {SteamLobby.joinCode}";
            _joinCodeDisplayed = true;
        }

        PauseMenuContainer.SetActive(true);
        Cursor.lockState = CursorLockMode.None;
    }

    private void ClosePauseMenu()
    {
        PauseMenuContainer.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked;
    }
}
