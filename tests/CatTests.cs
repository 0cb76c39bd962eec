/*
 * Drives the cat interaction with example commands after the constructor hosts: a second of
 * diagonal walking brings the player into range, Interact parents one Meow clone to the Cat for
 * about five seconds, and walking out again clears the prompt, the interactable flag and the
 * detector's target.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CatTests : GameTest
{
    public CatTests() => Host();

    static int Meows => Example.Active().Count(g => g.name == "Meow(Clone)");

    [Fact]
    public void PettingTheCatInRangeMeowsForFiveSeconds()
    {
        Do("Move 1 1", "wait 1", "Move 0 0");
        Assert.Null(Obj("InteractionPrompt(Clone)").transform.parent);
        Do("Interact");
        Assert.Equal("Cat", Obj("Meow(Clone)").transform.parent.gameObject.name);
        Do("wait 4.9");
        Assert.Equal(1, Meows);
        Do("wait 0.2");
        Assert.Equal(0, Meows);
        Do("Interact");
        Assert.Equal(1, Meows);
    }

    [Fact]
    public void InteractIsIgnoredWhileMeowingAndOutOfRange()
    {
        Do("Interact");
        Assert.Equal(0, Meows);
        Do("Move 1 1", "wait 1", "Move 0 0", "Interact", "wait 2");
        GameObject first = Obj("Meow(Clone)");
        // Interact comes 2 s into the meow. At 5.5 s the first meow is gone with nothing after it,
        // whereas a restarted meow would last until 7 s.
        Do("Interact", "wait 3.5");
        Assert.Equal(0, Meows);
        Assert.True(first == null);
    }

    [Fact]
    public void LeavingTheRangeRemovesPromptAndInteractable()
    {
        Do("Move 1 1", "wait 1", "Move -1 -1", "wait 2", "Move 0 0");
        Assert.False(Shown("InteractionPrompt(Clone)"));
        Assert.False(GameState.Instance.interactableState);
        Assert.Null(Get<InteractionDetector>("InteractionDetector").currentVisibleInteractable);
        Do("Interact");
        Assert.Equal(0, Meows);
    }
}
