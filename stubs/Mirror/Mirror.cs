// Stand-in for Mirror networking in one process, as on a host: commands and RPCs run as plain
// calls, SyncVar hooks run when a value changes (checked every frame), the host owns connection 0,
// and a client finds no other machine to reach, so it is disconnected on the next frame.
// RemoteClient is what a client on another machine does when it reaches this host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Mirror
{
    [AttributeUsage(AttributeTargets.Method)] public sealed class CommandAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ClientRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ClientAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public bool isOwned { get; internal set; }
        readonly Dictionary<FieldInfo, object> synced = new();

        public NetworkBehaviour()
        {
            for (var t = GetType(); t != typeof(NetworkBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsDefined(typeof(SyncVarAttribute))) synced[f] = f.GetValue(this);
        }

        internal override void Tick()
        {
            foreach (var f in synced.Keys.ToArray())
            {
                object old = synced[f], now = f.GetValue(this);
                if (Equals(old, now)) continue;
                synced[f] = now;
                string hook = f.GetCustomAttribute<SyncVarAttribute>().hook;
                if (hook != null) Engine.Call(this, hook, old, now);
            }
        }
    }

    public class NetworkConnectionToClient
    {
        public readonly int connectionId;
        public NetworkConnectionToClient(int connectionId) => this.connectionId = connectionId;
    }

    public static class NetworkServer
    {
        public static bool active { get; internal set; }
        internal static NetworkManager manager;
        internal static int lastConnectionId;

        // Connection 0 is the host's own client, so it owns its player.
        public static void AddPlayerForConnection(NetworkConnectionToClient conn, GameObject player)
        {
            bool local = conn.connectionId == 0;
            foreach (var b in player.GetComponents<NetworkBehaviour>()) b.isOwned = local;
            if (local) NetworkClient.localPlayer = player;
        }
    }

    public static class RemoteClient
    {
        // Only a host can be reached: its next connection asks the manager for its player.
        public static bool Connect()
        {
            if (!NetworkServer.active) return false;
            NetworkServer.manager.OnServerAddPlayer(new NetworkConnectionToClient(++NetworkServer.lastConnectionId));
            return true;
        }
    }

    public static class NetworkClient
    {
        public static GameObject localPlayer { get; internal set; }
    }

    public class NetworkStartPosition : MonoBehaviour
    {
        internal static readonly List<Transform> positions = new();
        private void OnEnable() => positions.Add(transform);
        private void OnDisable() => positions.Remove(transform);
    }

    public class NetworkAnimator : MonoBehaviour
    {
        public Animator animator;
        public void SetTrigger(string triggerName) => animator.SetTrigger(triggerName);
    }

    public class NetworkManager : MonoBehaviour
    {
        public GameObject playerPrefab;
        public int maxConnections = 100;
        public string networkAddress = "localhost";
        public string onlineScene;
        public string offlineScene;
        int clientStartFrame = -1;

        public Transform GetStartPosition() => NetworkStartPosition.positions.FirstOrDefault();

        public void StartHost()
        {
            NetworkServer.active = true;
            NetworkServer.manager = this;
            NetworkServer.lastConnectionId = 0;
            SceneManager.LoadScene(onlineScene);
            OnServerAddPlayer(new NetworkConnectionToClient(0));
        }

        public void StopHost()
        {
            OnClientDisconnect();
            NetworkServer.active = false;
            LoadOfflineScene();
        }

        public void StartClient()
        {
            Debug.Log($"Client connecting to \"{networkAddress}\"");
            clientStartFrame = Engine.frameCount;
        }

        public virtual void OnServerAddPlayer(NetworkConnectionToClient conn)
        {
            NetworkServer.AddPlayerForConnection(conn, Instantiate(playerPrefab));
        }

        public virtual void OnClientDisconnect()
        {
            clientStartFrame = -1;
            NetworkClient.localPlayer = null;
            LoadOfflineScene();
        }

        void LoadOfflineScene()
        {
            if (Engine.scene != offlineScene) SceneManager.LoadScene(offlineScene);
        }

        // Nothing here reaches another machine: the connection fails on the frame after it starts.
        internal override void Tick()
        {
            if (clientStartFrame < 0 || Engine.frameCount == clientStartFrame) return;
            Debug.Log($"Client could not reach \"{networkAddress}\"");
            OnClientDisconnect();
        }
    }
}
