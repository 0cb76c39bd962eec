using UnityEngine;
using Mirror;

public class MyNetworkManager : NetworkManager
{
    public static MyNetworkManager Instance { get; private set; }

    [SerializeField] private GameObject DisconnectNoticeMenuPrefab;

    public bool intentionalClientDisconnect = false;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }
    }

    public override void OnServerAddPlayer(NetworkConnectionToClient conn)
    {
        Transform startPos = GetStartPosition();
        GameObject player = startPos != null
            ? Instantiate(playerPrefab, startPos.position, startPos.rotation)
            : Instantiate(playerPrefab);

        // instantiating a "Player" prefab gives it the name "Player(clone)"
        // => appending the connectionId is WAY more useful for debugging!
        player.name = $"{playerPrefab.name} [connId={conn.connectionId}]";    
        NetworkServer.AddPlayerForConnection(conn, player);
        player.name = $"{playerPrefab.name} [connId={conn.connectionId}]";
        Debug.Log("New player added: " + player.name);
    }

    public override void OnClientDisconnect()
    {
        base.OnClientDisconnect();

        // return to title if disconnected from host and disconnect was not intentional
        if (!NetworkServer.active && !intentionalClientDisconnect)
        {
            DontDestroyOnLoad(Instantiate(DisconnectNoticeMenuPrefab));
            Cursor.lockState = CursorLockMode.None;
        }
        intentionalClientDisconnect = false;
    }
}
