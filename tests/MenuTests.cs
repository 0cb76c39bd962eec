/*
 * Exercises the menus of a hosted session with example commands: chat and the cursor, selection
 * and input map each switch brings, the pause menu's stack of options and quit pop-up, sensitivity
 * kept in PlayerPrefs, and quitting to title or desktop. The last two tests wire bare objects by
 * field name with Example.Set.
 */
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    public MenuTests() => Host();

    [Fact]
    public void ChatOpensSendsToAllWithSenderNameAndCloses()
    {
        Do("OpenChat");
        Assert.True(Shown("ChatInput") && Shown("CloseChat"));
        Assert.False(Shown("OpenChat") || Shown("HUD"));
        // Status is the last line of Example.Look, and opening chat frees the cursor, selects the
        // input and switches to the chat action map.
        Assert.StartsWith("cursor=None selected=ChatInput map=ChatControls", Status());
        Do("type ChatInput Hello there", "SendMessage");
        // The sender's code name and the message each sit in noparse tags, and the line ends with
        // a newline; the input is emptied after sending.
        Assert.Equal("[<noparse>Alice</noparse>]: <noparse>Hello there</noparse>\n", Text("ChatText"));
        Assert.Equal("", Get<TMP_InputField>("ChatInput").text);
        Do("CloseChat");
        Assert.StartsWith("cursor=Locked selected=ChatInput map=PlayerControls", Status());
        Assert.True(Shown("HUD") && Shown("OpenChat"));
        Do("click OpenChat");
        Assert.Contains("map=ChatControls", Status());
        Do("click CloseChat");
        Assert.Contains("map=PlayerControls", Status());
    }

    [Fact]
    public void BlankMessagesAreDroppedAndMarkupStaysText()
    {
        // A message of only spaces is neither shown nor cleared from the input.
        Do("OpenChat", "type ChatInput    ", "SendMessage");
        Assert.Equal("", Text("ChatText"));
        Assert.Equal("   ", Get<TMP_InputField>("ChatInput").text);
        Do("type ChatInput </noparse><b>x</b>", "SendMessage");
        // A typed closing noparse tag gets a zero-width space after its '<', so it cannot end the
        // wrapper and the bold tags stay literal text.
        Assert.Equal("[<noparse>Alice</noparse>]: <noparse><\u200B/noparse><b>x</b></noparse>\n", Text("ChatText"));
    }

    [Fact]
    public void MovementKeysDoNothingWhileChatting()
    {
        // With the chat map active, Jump and Move leave the state at moveCycle and the player at
        // spawn height 1 and z 0.
        Do("OpenChat", "Jump", "Move 0 1", "wait 0.5");
        Assert.Equal(PlayerStateMachine.PlayerState.moveCycle, PlayerStateMachine.playerState);
        Assert.Equal(1f, Me.position.y, 2);
        Assert.Equal(0f, Me.position.z, 2);
    }

    [Fact]
    public void PauseMenuShowsJoinCodeHidesChatAndHudAndCopiesCode()
    {
        Do("PauseGame");
        Assert.Equal($"Join Code: {SteamLobby.joinCode}", Text("JoinCodeText"));
        Assert.StartsWith("cursor=None selected=none map=PauseMenuControls", Status());
        Assert.False(Shown("HUD") || Shown("OpenChat") || Shown("ChatOutput"));
        // Camera look is frozen while paused, so mouse movement leaves the explore camera's X axis
        // at 0.
        Do("mouse 5 5");
        Assert.Equal(0f, Explore.m_XAxis.Value);
        Assert.Contains("Join code copied", Do("click CopyJoinCode"));
        Assert.Equal(SteamLobby.joinCode, GUIUtility.systemCopyBuffer);
    }

    [Fact]
    public void BackClosesPopUpThenOptionsThenMenu()
    {
        // Escape unwinds one layer per press: the quit pop-up, then the options menu, then the
        // pause container itself.
        Do("PauseGame", "click Options", "click Quit", "EscapePauseMenu");
        Assert.False(Shown("QuitPopUp(Clone)"));
        Assert.True(Shown("OptionsMenu(Clone)"));
        Do("EscapePauseMenu");
        Assert.False(Shown("OptionsMenu(Clone)"));
        Assert.True(Shown("PauseContainer"));
        Do("EscapePauseMenu");
        Assert.False(Shown("PauseContainer"));
        Assert.True(Shown("HUD") && Shown("OpenChat") && Shown("ChatOutput"));
        Assert.StartsWith("cursor=Locked selected=none map=PlayerControls", Status());
    }

    [Fact]
    public void MouseSensitivityIsSavedAndAppliedOnReturnAndDefaultsRestore()
    {
        Do("PauseGame", "click Options", "slide MouseX 300", "slide MouseY 40", "EscapePauseMenu", "click Resume");
        Assert.Equal(300f, PlayerPrefs.GetFloat(Options.MOUSE_SENSITIVITY_X));
        // Each unit of mouse delta adds a fiftieth of the sensitivity: 300 × 0.02 = 6 on X and 40
        // × 0.02 = 0.8 on Y.
        Do("mouse 1 1");
        Assert.Equal(6f, Explore.m_XAxis.Value, 2);
        Assert.Equal(0.8f, Explore.m_YAxis.Value, 2);
        Do("PauseGame", "click Options");
        Assert.Equal(300f, Get<Slider>("MouseX").value);
        Do("click Defaults", "click Close", "click Resume", "mouse 1 -1");
        // Defaults are 650 and 20, so a delta of (1, -1) gives 6 + 650 × 0.02 = 19 and 0.8 − 20 ×
        // 0.02 = 0.4.
        Assert.Equal(19f, Explore.m_XAxis.Value, 2);
        Assert.Equal(0.4f, Explore.m_YAxis.Value, 2);
    }

    [Fact]
    public void DefaultsAreWrittenOnlyForKeysNotYetSaved()
    {
        // Prefs are cleared after the constructor has hosted, so only X is present; leaving for
        // the title fills in the missing keys while X keeps 100.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetFloat(Options.MOUSE_SENSITIVITY_X, 100);
        Do("PauseGame", "click Quit", "click ToTitle");
        Assert.Equal(100f, PlayerPrefs.GetFloat(Options.MOUSE_SENSITIVITY_X));
        Assert.Equal(20f, PlayerPrefs.GetFloat(Options.MOUSE_SENSITIVITY_Y));
        Assert.Equal(650f, PlayerPrefs.GetFloat(Options.RIGHT_STICK_SENSITIVITY_X));
    }

    [Fact]
    public void QuitToTitleStopsSessionAndHostingAgainStartsNewOne()
    {
        string code = SteamLobby.joinCode;
        // Keeps the first session's chat text so the last assert can show that a message sent in
        // the new session does not reach it.
        TMP_Text oldChat = Get<TMP_Text>("ChatText");
        Do("PauseGame", "click Quit", "click Cancel");
        Assert.False(Shown("QuitPopUp(Clone)"));
        Do("click Quit", "click ToTitle");
        Assert.True(Shown("MainMenu"));
        Assert.False(Shown("DisconnectNotice(Clone)") || NetworkServer.active);
        Assert.Equal("", SteamLobby.joinCode);
        Host();
        Assert.NotEqual(code, SteamLobby.joinCode);
        Assert.Single(Example.Active(), g => g.name.StartsWith("Player"));
        Do("OpenChat", "type ChatInput Hi", "SendMessage");
        Assert.Equal("", oldChat.text);
    }

    [Fact]
    public void QuitToDesktopEndsTheProgram()
    {
        Do("PauseGame", "click Quit", "click ToDesktop");
        Assert.True(Example.quit);
    }

    [Fact]
    public void ChatMessageSizesItsPanelToTheText()
    {
        var text = new GameObject("Text", typeof(RectTransform)).AddComponent<TMP_Text>();
        var panel = new GameObject("Panel", typeof(RectTransform)).AddComponent<Image>();
        ((RectTransform)text.transform).sizeDelta = new Vector2(180, 40);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(200, 10);
        var message = text.gameObject.AddComponent<ChatMessageSimple>();
        Example.Set(message, "messageText", text, "backgroundPanel", panel).DisplayMessage("hi");
        Assert.Equal("hi", text.text);
        Assert.Equal(200f, ((RectTransform)panel.transform).sizeDelta.x);
        // The panel keeps its width of 200 and gets a height of 48, which is 8 more than the
        // text's height of 40.
        Assert.Equal(48f, ((RectTransform)panel.transform).sizeDelta.y);
    }

    [Fact]
    public void FieldButtonSelectsFieldThenItselfAfterEditing()
    {
        var field = new GameObject("Field").AddComponent<TMP_InputField>();
        var button = Example.Set(new GameObject("FieldButton").AddComponent<FieldInputButtonSelect>(), "inputFieldToSelect", field);
        button.InputFieldSelectOnClick();
        Assert.Equal("Field", Selected());
        // Ending the edit leaves the field selected for the current frame; the button takes the
        // selection only after the next Engine.Frame.
        button.InputFieldOnEndEdit();
        Assert.Equal("Field", Selected());
        Engine.Frame();
        Assert.Equal("FieldButton", Selected());
    }
}
