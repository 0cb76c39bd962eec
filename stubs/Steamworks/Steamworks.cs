// Stand-in for Steamworks.NET in one process: Steam IDs, lobbies with their data, the signed-in
// user, and callbacks that are posted here and run by SteamManager's Update. SteamOverlay is what
// the Steam overlay does when the user accepts an invite.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Steamworks
{
    public readonly struct CSteamID
    {
        public readonly ulong m_SteamID;
        public CSteamID(ulong id) => m_SteamID = id;

        // Account type Chat (8) with the lobby instance flag.
        public bool IsLobby() => (m_SteamID >> 52 & 0xF) == 8 && (m_SteamID >> 32 & SteamAPI.LobbyFlag) != 0;

        public override string ToString() => m_SteamID.ToString();
    }

    public enum ELobbyType { k_ELobbyTypeFriendsOnly = 1 }

    public enum EResult { k_EResultOK = 1 }

    public struct LobbyCreated_t
    {
        public EResult m_eResult;
        public ulong m_ulSteamIDLobby;
    }

    public struct LobbyEnter_t
    {
        public ulong m_ulSteamIDLobby;
    }

    public struct GameLobbyJoinRequested_t
    {
        public CSteamID m_steamIDLobby;
    }

    public sealed class Callback<T>
    {
        readonly Action<T> func;
        Callback(Action<T> func) => this.func = func;

        // Stays registered, as in Steamworks.NET, until it is disposed (nothing here disposes it).
        public static Callback<T> Create(Action<T> func)
        {
            var callback = new Callback<T>(func);
            SteamAPI.registered.Add(callback);
            return callback;
        }

        internal static void Post(T data) => SteamAPI.posted.Enqueue(() =>
        {
            foreach (var c in SteamAPI.registered.OfType<Callback<T>>().ToArray()) c.func(data);
        });
    }

    public static class SteamAPI
    {
        internal const ulong LobbyFlag = 0x40000;
        internal static readonly List<object> registered = new();
        internal static readonly Queue<Action> posted = new();
        internal static readonly Dictionary<(ulong, string), string> lobbyData = new();
        internal static uint lobbies;

        public static void RunCallbacks()
        {
            while (posted.Count > 0) posted.Dequeue()();
        }

        internal static void Reset()
        {
            registered.Clear();
            posted.Clear();
            lobbyData.Clear();
        }
    }

    public static class SteamMatchmaking
    {
        public static void CreateLobby(ELobbyType eLobbyType, int cMaxMembers)
        {
            // Universe Public (1), account type Chat (8), instance flags Lobby and MMS lobby.
            ulong id = 1UL << 56 | 8UL << 52 | (SteamAPI.LobbyFlag | 0x20000) << 32 | ++SteamAPI.lobbies;
            Callback<LobbyCreated_t>.Post(new LobbyCreated_t { m_eResult = EResult.k_EResultOK, m_ulSteamIDLobby = id });
            Callback<LobbyEnter_t>.Post(new LobbyEnter_t { m_ulSteamIDLobby = id });
        }

        public static void JoinLobby(CSteamID steamIDLobby) => Callback<LobbyEnter_t>.Post(new LobbyEnter_t { m_ulSteamIDLobby = steamIDLobby.m_SteamID });

        public static bool SetLobbyData(CSteamID steamIDLobby, string pchKey, string pchValue)
        {
            SteamAPI.lobbyData[(steamIDLobby.m_SteamID, pchKey)] = pchValue;
            return true;
        }

        public static string GetLobbyData(CSteamID steamIDLobby, string pchKey) => SteamAPI.lobbyData.GetValueOrDefault((steamIDLobby.m_SteamID, pchKey), "");
    }

    public static class SteamUser
    {
        // The signed-in user: universe Public, account type Individual, desktop instance, account 1.
        public static CSteamID GetSteamID() => new(1UL << 56 | 1UL << 52 | 1UL << 32 | 1);
    }

    public static class SteamOverlay
    {
        public static void AcceptInvite(CSteamID steamIDLobby) => Callback<GameLobbyJoinRequested_t>.Post(new GameLobbyJoinRequested_t { m_steamIDLobby = steamIDLobby });
    }
}
