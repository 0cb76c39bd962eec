/*
 * Covers hosting, joining by code or invite, losing the host, and how player copies and name tags
 * are built, with each test starting on the title screen. Outcomes are read from printed log
 * lines, the Steam lobby statics, the UI and the components each player object carries.
 */
using Mirror;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

public class SessionTests : GameTest
{
    [Fact]
    public void HostingOpensLobbyAndSpawnsOwnPlayerWithName()
    {
        // Typing Bob and visiting the join menu first does not stop hosting, and the name tag
        // shows the code name typed last, Alice.
        Do("type CodeNameInput Bob", "click Join", "type JoinCodeInput abc", "click Enter", "Back");
        string output = Host();
        Assert.Contains($"New lobby ID: {SteamLobby.lobbyID}, processed join code ID: {SteamLobby.joinCode}", output);
        Assert.Contains("New player added: Player [connId=0]", output);
        Assert.False(Shown("TitleCanvas"));
        Assert.Equal(1f, Me.position.y, 2);
        Assert.Equal("Alice", Text("NameTag"));
        Assert.True(Shown("ExploreCam") && Shown("HUD"));
        Assert.False(Shown("AimingCam") || Shown("ChatInput") || Shown("PauseContainer"));
        Assert.StartsWith("cursor=Locked selected=none map=PlayerControls state=moveCycle mode=explore", Status());
    }

    [Fact]
    public void JoinCodeLeadsToTheLobbyAndItsHostAddress()
    {
        Host();
        string code = SteamLobby.joinCode;
        CSteamID lobby = SteamLobby.lobbyID;
        // A code of 12 is refused. The real code parses back to the hosted lobby, and the client
        // connects to the host's Steam ID, which here is the same user's own.
        Do("PauseGame", "click Quit", "click ToTitle", "type CodeNameInput Bob", "click Join", "type JoinCodeInput 12", "click Enter");
        Assert.Equal("Not a valid join code.", Text("JoinCodeWarning"));
        string output = Do($"type JoinCodeInput {code}", "click Enter", "wait 0.1");
        Assert.Equal("", Text("JoinCodeWarning"));
        Assert.Contains($"Parsing successful, raw joinID: {lobby}", output);
        Assert.Contains($"Client connecting to \"{SteamUser.GetSteamID()}\"", output);
    }

    [Fact]
    public void ClientThatLosesItsHostGetsNoticeThatOkCloses()
    {
        Do("type CodeNameInput Alice", "click Host", "wait 1", "PauseGame", "click Quit", "click ToTitle");
        // Joining this code ends with the disconnect notice over the join menu and the cursor
        // unlocked; OK closes the notice.
        string output = Do("type CodeNameInput Bob", "click Join", "type JoinCodeInput 86lqfvkcTR", "click Enter", "wait 1");
        Assert.Contains("Parsing successful, raw joinID: 109775240917168185", output);
        Assert.True(Shown("DisconnectNotice(Clone)") && Shown("JoinMenu"));
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Do("click OK");
        Assert.False(Shown("DisconnectNotice(Clone)"));
    }

    [Fact]
    public void InviteNeedsCodeNameThenJoins()
    {
        // An invite without a code name only warns; once a name is typed, the same invite connects
        // and then gets the disconnect notice.
        Assert.Contains("Need a code name to join", Do("invite 109775240917155841", "wait 0.1"));
        Assert.Equal("Please enter your code name.", Text("CodeNameWarning"));
        Assert.False(Shown("DisconnectNotice(Clone)"));
        Assert.Contains("Client connecting", Do("type CodeNameInput Bob", "invite 109775240917155841", "wait 1"));
        Assert.True(Shown("DisconnectNotice(Clone)"));
    }

    [Fact]
    public void OtherPlayersCopyLosesAuthorityOnlyParts()
    {
        // The client command needs a running host, and each call adds a player with the next
        // connection ID.
        Assert.Equal("Nothing here matches \"client\"\n", Do("client"));
        Host();
        Assert.Contains("New player added: Player [connId=1]", Do("client", "wait 0.1"));
        var other = Obj("Player [connId=1]");
        Vector3 start = other.transform.position;
        Do("Move 0 1", "wait 1", "Move 0 0");
        // The remote copy does not follow local input, while the own player walks 3.06 units along
        // z.
        Assert.Equal(start, other.transform.position);
        Assert.Equal(3.06f, Me.position.z, 2);
        // The copy keeps only Head and NameTag and none of the input, control or animation
        // components; the own player has a third child and all of those components.
        Assert.Equal(2, other.transform.childCount);
        Assert.Equal("Head", other.transform.GetChild(0).gameObject.name);
        Assert.Equal("NameTag", other.transform.GetChild(1).gameObject.name);
        Assert.Null(other.GetComponent<PlayerController>());
        Assert.Null(other.GetComponent<InputReader>());
        Assert.Null(other.GetComponent<PlayerInput>());
        Assert.Null(other.GetComponent<AnimationController>());
        Assert.NotNull(Me.GetComponent<PlayerController>());
        Assert.NotNull(Me.GetComponent<InputReader>());
        Assert.NotNull(Me.GetComponent<PlayerInput>());
        Assert.NotNull(Me.GetComponent<AnimationController>());
        Assert.Equal(3, Me.childCount);
        Assert.Same(Me.gameObject, NetworkClient.localPlayer);
        Assert.Contains("New player added: Player [connId=2]", Do("client"));
    }

    [Fact]
    public void NameTagShowsSyncedCodeNameAsPlainText()
    {
        var text = new GameObject("Tag").AddComponent<TMP_Text>();
        // The code name reaches the text after a frame and is shown literally because rich text is
        // off.
        Example.Set(text.gameObject.AddComponent<PlayerNameTag>(), "playerNameText", text).SetCodeName("<b>Bob</b>");
        Engine.Frame();
        Assert.Equal("<b>Bob</b>", text.text);
        Assert.False(text.richText);
    }

    [Fact]
    public void NameTagFacesAwayFromMainCamera()
    {
        Host();
        Do("Move 1 0", "wait 0.5", "Move 0 0");
        Transform tag = Obj("NameTag").transform;
        // The tag's forward must match the unit vector from the camera to the tag, to within
        // 0.001.
        Vector3 away = (tag.position - Obj("Main Camera").transform.position).normalized;
        Assert.True((tag.forward - away).magnitude < 0.001f);
    }
}
