/*
 * Walks the title screen with example commands: moving between the main and join menus, opening
 * options from the title, the checks on code names and join codes that stop hosting or joining,
 * and how Back and a gamepad move the selection between fields and their buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
    [Fact]
    public void TitleHostsJoinsGoesBackAndOpensOptions()
    {
        Assert.True(Shown("MainMenu"));
        Assert.False(Shown("JoinMenu"));
        // Enter with no join code leaves the join menu open; leaving with Back and returning
        // clears the typed code and its warning.
        Do("type CodeNameInput Bob", "click Join", "click Enter", "type JoinCodeInput abc");
        Assert.True(Shown("JoinMenu"));
        Assert.False(Shown("MainMenu"));
        Do("click Back");
        Assert.True(Shown("MainMenu"));
        Do("click Join");
        Assert.Equal("", Get<TMPro.TMP_InputField>("JoinCodeInput").text);
        Assert.Equal("", Text("JoinCodeWarning"));
        Do("click Back", "click Options");
        // Options opens under the title canvas with the default sensitivities 650 and 20.
        Assert.Equal("TitleCanvas", Obj("OptionsMenu(Clone)").transform.parent.gameObject.name);
        Assert.Equal(650f, Get<Slider>("MouseX").value);
        Assert.Equal(20f, Get<Slider>("MouseY").value);
        Assert.Contains("New lobby ID", Do("click Host", "wait 0.1"));
    }

    [Theory]
    [InlineData("", "Please enter your code name.")]
    [InlineData("Al!ce", "Your code name cannot have any special characters.")]
    [InlineData("<b>Bob</b>", "Your code name cannot have any special characters.")]
    public void BadCodeNameStopsHostingAndJoining(string codeName, string warning)
    {
        // Host and Join are both tried, and with a bad code name neither starts a lobby nor opens
        // the join menu.
        string output = Do($"type CodeNameInput {codeName}", "click Host", "click Join", "wait 0.1");
        Assert.Equal(warning, Text("CodeNameWarning"));
        Assert.DoesNotContain("New lobby ID", output);
        Assert.False(Shown("JoinMenu"));
    }

    [Fact]
    public void CodeNameMayHaveLettersDigitsAndSpaces()
    {
        Do("type CodeNameInput Agent 007", "click Join");
        Assert.True(Shown("JoinMenu"));
    }

    [Theory]
    [InlineData("", "Please enter a join code from the host to join the session.")]
    [InlineData("-", "Not a valid join code.")]          // decodes to no number at all
    [InlineData("5eeMp6JfhB", "Not a valid join code.")] // decodes to a user's ID, not a lobby's
    public void BadJoinCodeIsRefused(string code, string warning)
    {
        // A refused code shows its warning, and no connection is attempted.
        string output = Do("type CodeNameInput Bob", "click Join", $"type JoinCodeInput {code}", "click Enter", "wait 0.1");
        Assert.Equal(warning, Text("JoinCodeWarning"));
        Assert.DoesNotContain("Client connecting", output);
    }

    [Fact]
    public void BackMovesSelectionFromFieldToItsButtonThenClosesJoinMenu()
    {
        Do("click CodeNameButton");
        Assert.Equal("CodeNameInput", Selected());
        // Back first moves the selection from a field to its button, then closes the join menu; on
        // the main menu it does nothing.
        Do("Back");
        Assert.Equal("CodeNameButton", Selected());
        Do("type CodeNameInput Bob", "click Join", "click JoinCodeButton");
        Assert.Equal("JoinCodeInput", Selected());
        Do("Back");
        Assert.Equal("JoinCodeButton", Selected());
        Do("Back");
        Assert.False(Shown("JoinMenu"));
        Assert.True(Shown("MainMenu"));
        Do("Back");
        Assert.True(Shown("MainMenu") && !Shown("JoinMenu"));
    }

    [Fact]
    public void GamepadSelectsDefaultButtonsAndFieldButtons()
    {
        Do("type CodeNameInput Bob");
        // Without a gamepad nothing is selected. With one, finishing an edit selects the field's
        // button, and opening the join menu selects Enter.
        Assert.Null(Selected());
        Do("gamepad", "type CodeNameInput Bob");
        Assert.Equal("CodeNameButton", Selected());
        Do("click Join");
        Assert.Equal("Enter", Selected());
        Do("type JoinCodeInput abc");
        Assert.Equal("JoinCodeButton", Selected());
    }
}
