/*
 * Leaves the session for the title screen or exits the application.
 */
using UnityEngine;

public class QuitPopUpMenu : MonoBehaviour
{
    public void QuitToTitleOnClick()
    {
        // Set before StopHost so MyNetworkManager.OnClientDisconnect skips the disconnect notice.
        MyNetworkManager.Instance.intentionalClientDisconnect = true;
        MyNetworkManager.Instance.StopHost();

        // Reset lobby on disconnect
        SteamLobby.joinCode = string.Empty;
    }

    public void QuitToDesktopOnClick()
    {
        Application.Quit();
    }
}
