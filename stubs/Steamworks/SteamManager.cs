// Stand-in for Steamworks.NET's SteamManager script: Steam counts as initialized while it is
// awake, and its Update runs the posted callbacks.
using Steamworks;
using UnityEngine;

public class SteamManager : MonoBehaviour
{
    static SteamManager instance;

    public static bool Initialized => instance != null;

    private void Awake() => instance = this;

    private void Update() => SteamAPI.RunCallbacks();
}
