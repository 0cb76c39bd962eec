/*
 * Sends chat text from a client to the server, which prefixes the sender's code name and
 * broadcasts the line to all clients, where OnMessageReceived hands it on.
 */
using UnityEngine;
using Mirror;
using System.Text.RegularExpressions;

public class ChatBehaviour : NetworkBehaviour
{
    public static event System.Action<string> OnMessageReceived;

    #region Send Message
    [Client]
    public void SendChatMessage(string message)
    {
        CmdSendMessage(message);
    }

    [Command]
    private void CmdSendMessage(string message)
    {
        string codeName = GetComponent<Player>().codeName;

        RpcHandleMessage($"[{AsPlainText(codeName)}]: {AsPlainText(message)}");
    }

    private static string AsPlainText(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return text;
        }

        // A zero-width space after any "<" that opens a noparse or /noparse tag stops typed text
        // from closing the wrapper and enabling rich text.
        string inner = Regex.Replace(text, "<(?=/?\\s*noparse)", "<\u200B", RegexOptions.IgnoreCase);
        return $"<noparse>{inner}</noparse>";
    }

    [ClientRpc]
    private void RpcHandleMessage(string message)
    {
        OnMessageReceived?.Invoke(message);
    }
    #endregion
}
