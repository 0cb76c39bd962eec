// Every test starts the game afresh as the example does; there is one engine, so one test at a time.
using System;
using System.IO;
using System.Linq;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
    protected GameTest()
    {
        // The scripts' own statics outlive a scene, as they would in one play session.
        PlayerStateMachine.playerState = PlayerStateMachine.PlayerState.moveCycle;
        PlayerStateMachine.playerMode = PlayerStateMachine.PlayerMode.explore;
        PlayerInputs.movementInput = PlayerInputs.gamepadRightStick = Vector2.zero;
        PlayerInputs.isSprinting = false;
        PlayerInputs.zoomInput = 0;
        Example.Boot();
    }

    // Runs example commands and returns what they printed.
    protected static string Do(params string[] lines) => Printed(() => { foreach (var line in lines) Example.Run(line); });

    protected static string Printed(Action act)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try { act(); }
        finally { Console.SetOut(console); }
        return output.ToString();
    }

    protected static string Host() => Do("type CodeNameInput Alice", "click Host", "wait 1");

    protected static GameObject Obj(string name) => Example.Active().FirstOrDefault(g => g.name == name);
    protected static bool Shown(string name) => Obj(name) != null;
    protected static T Get<T>(string name) where T : Component => Example.Find<T>(name);
    protected static string Text(string name) => Get<TMP_Text>(name).text;
    protected static CinemachineFreeLook Explore => Get<CinemachineFreeLook>("ExploreCam");
    protected static Transform Me => Obj("Player [connId=0]").transform;
    protected static string Selected() => EventSystem.current.currentSelectedGameObject?.name;
    protected static string Status() => Example.Look().Split('\n').Last();
}
