// The engine's part, second half: typed commands, one a line, each followed by one frame
// (README lists them), and `look`, the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Cinemachine;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;

public static partial class Example
{
    /// <summary>
    /// Set true by the Application.quitting handler that Boot adds, and Main stops reading commands
    /// once it is.
    /// </summary>
    public static bool quit;

    /// <summary>
    /// Each console line runs as one command until quit is set or the input ends.
    /// </summary>
    public static void Main()
    {
        Boot();
        string line;
        while (!quit && (line = Console.ReadLine()) != null) Run(line);
    }

    public static void Run(string line)
    {
        // Repeated spaces give no empty words. A blank line returns at once and runs no frame.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string name = words.Length > 1 ? words[1] : "";
        try
        {
            switch (words[0])
            {
                case "look":
                    Console.WriteLine(Look());
                    return;
                case "wait":
                    // The frame count is the seconds divided by the frame time, rounded: wait 1
                    // with a deltaTime of 0.02 runs 50 frames. Like look, it returns before the
                    // single frame every other command gets, and a value too small or negative
                    // runs none.
                    for (int i = (int)MathF.Round(Number(name) / Time.deltaTime); i > 0; i--) Engine.Frame();
                    return;
                // A case whose when-guard fails falls to default, such as a name that finds no
                // component. Default then reports that nothing matches unless the first word is
                // also an action.
                case "type" when Find<TMP_InputField>(name) is { } field:
                    // Searching from index 4 skips the word type itself. at lands just past the
                    // name and its one following space, so "type Chat hi there" sets the text "hi
                    // there", and a line ending at the name sets "".
                    int at = line.IndexOf(name, 4) + name.Length + 1;
                    field.text = at < line.Length ? line[at..] : "";
                    field.onEndEdit.Invoke();
                    break;
                case "click" when Find<Button>(name) is { } button:
                    button.onClick.Invoke();
                    break;
                case "slide" when Find<Slider>(name) is { } slider && words.Length > 2:
                    slider.value = Number(words[2]);
                    break;
                case "gamepad":
                    InputSystem.AddDevice<Gamepad>();
                    break;
                case "mouse" when words.Length > 2:
                    UnityEngine.Input.MoveMouse(Number(words[1]), Number(words[2]));
                    break;
                // Connect is false unless a host is running, and the command then falls to
                // default.
                case "client" when Mirror.RemoteClient.Connect():
                    break;
                case "invite" when ulong.TryParse(name, out ulong lobby):
                    SteamOverlay.AcceptInvite(new CSteamID(lobby));
                    break;
                default:
                    // An action from any map of the asset passes here. Whether it is in a current
                    // map is decided per PlayerInput below.
                    if (!controls.actionMaps.Any(m => m.actions.Contains(words[0])))
                    {
                        Console.WriteLine($"Nothing here matches \"{line}\"");
                        return;
                    }
                    // The numbers after the action become its values. With none the value is 1, as
                    // for a pressed button.
                    var value = new InputValue(words.Skip(1).Select(Number).DefaultIfEmpty(1f).ToArray());
                    bool taken = false;
                    // Every enabled PlayerInput gets the action, not just the first. ToList takes
                    // the set first, so objects that handlers turn on or off do not change it
                    // mid-loop.
                    foreach (var input in Inputs().ToList()) taken |= input.Deliver(words[0], value);
                    if (!taken) Console.WriteLine($"{words[0]} is not in the current action map");
                    break;
            }
            // Runs for every command that breaks out of the switch, including an action that no
            // current map took.
            Engine.Frame();
        }
        catch (FormatException)
        {
            // Any number that fails to parse ends here, as does a missing one such as "wait"
            // alone, and then no frame runs.
            Console.WriteLine($"Not a number in \"{line}\"");
        }
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses whatever the machine's locale.
    /// </summary>
    static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

    /// <summary>
    /// Adding 0f turns a negative zero into a positive one, so -0.001 prints "0.00", not "-0.00".
    /// </summary>
    static string N(float f) => (MathF.Round(f, 2) + 0f).ToString("0.00", CultureInfo.InvariantCulture);

    /// <summary>
    /// A pre-order walk: each object comes before its children, and an inactive object hides its
    /// whole subtree.
    /// </summary>
    public static IEnumerable<GameObject> Active() => Engine.Roots.SelectMany(Tree);

    static IEnumerable<GameObject> Tree(GameObject g) => g.activeInHierarchy
        ? Enumerable.Range(0, g.transform.childCount).SelectMany(i => Tree(g.transform.GetChild(i).gameObject)).Prepend(g)
        : Enumerable.Empty<GameObject>();

    static IEnumerable<PlayerInput> Inputs() => Active().Select(g => g.GetComponent<PlayerInput>()).Where(p => p != null && p.enabled);

    // The first active object of that name that has the component.
    public static T Find<T>(string name) where T : Component =>
        Active().Where(g => g.name == name).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

    /// <summary>
    /// Builds one line per active object, indented two spaces per ancestor and followed by its
    /// components' summaries, then one status line.
    /// </summary>
    public static string Look()
    {
        var screen = new StringBuilder();
        foreach (var g in Active())
        {
            int depth = 0;
            for (var t = g.transform.parent; t != null; t = t.parent) depth++;
            screen.Append(' ', depth * 2).Append(g.name);
            foreach (var c in g.GetComponents<Component>()) screen.Append(Shows(c));
            screen.Append('\n');
        }
        var selected = EventSystem.current.currentSelectedGameObject;
        var input = Inputs().FirstOrDefault();
        return screen.Append($"cursor={Cursor.lockState} selected={(selected == null ? "none" : selected.name)} ")
            .Append($"map={input?.currentActionMap?.name ?? "none"} state={PlayerStateMachine.playerState} ")
            .Append($"mode={PlayerStateMachine.playerMode} clipboard=\"{GUIUtility.systemCopyBuffer}\"").ToString();
    }

    static string Shows(Component c)
    {
        // The first case that matches wins, and components with no case add nothing.
        switch (c)
        {
            case CharacterController or CinemachineBrain:
                Vector3 p = c.transform.position, f = c.transform.forward;
                // Yaw is the heading of forward in degrees, 0 toward +z and 90 toward +x. Adding
                // 360 and taking the remainder keeps it in 0 to 360, so forward (-1, 0, 0) gives
                // -90 + 360 = 270.
                return $" pos=({N(p.x)}, {N(p.y)}, {N(p.z)}) yaw={N((MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg + 360f) % 360f)}";
            case TMP_Text text:
                return $" text=\"{text.text.Replace("\n", "\\n")}\"";
            case TMP_InputField field:
                return $" input=\"{field.text.Replace("\n", "\\n")}\"";
            case Slider slider:
                return $" value={N(slider.value)}";
            case CinemachineFreeLook free:
                return $" cam priority={free.Priority} xSpeed={N(free.m_XAxis.m_MaxSpeed)} ySpeed={N(free.m_YAxis.m_MaxSpeed)}" +
                    $" x={N(free.m_XAxis.Value)} y={N(free.m_YAxis.Value)} radius={N(free.m_Orbits[0].m_Radius)}";
            case CinemachineVirtualCamera cam:
                return $" cam priority={cam.Priority}";
            case Animator animator:
                return $" anim={animator.GetCurrentAnimatorStateInfo(0)}";
            default:
                return "";
        }
    }
}
