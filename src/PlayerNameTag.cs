/*
 * Shows a synced code name on a TextMeshPro label. The SyncVar reaches clients when set on the
 * server, and the hook writes it with rich text off.
 */
using UnityEngine;
using Mirror;
using TMPro;

public class PlayerNameTag : NetworkBehaviour
{
    [SerializeField] private TMP_Text playerNameText;
    [SyncVar(hook = nameof(HandleCodeNameUpdated))] private string codeName;

    public void SetCodeName(string newCodeName)
    {
        codeName = newCodeName;
    }

    private void HandleCodeNameUpdated(string oldCodeName, string newCodeName)
    {
        playerNameText.richText = false;
        playerNameText.text = newCodeName;
    }
}
