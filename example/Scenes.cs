// The engine's part, first half: the objects kept for the whole run, the prefabs, and the Title and
// Gameplay scenes, built as the editor would: serialized fields set, buttons wired, then woken.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Cinemachine;
using Mirror;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Example
{
    /// <summary>
    /// Read once per Boot from Controls.inputactions beside the program. The same asset goes to
    /// every PlayerInput, and Run's default case checks action names against it.
    /// </summary>
    static InputActionAsset controls;
    /// <summary>
    /// Templates built once in Prefabs under the inactive Prefabs object and handed to components
    /// through Set.
    /// </summary>
    static GameObject prefabs, player, optionsMenu, quitPopUp, disconnectNotice, interactionPrompt, meow;
    /// <summary>
    /// Roots made by Root that are still inactive, waiting for the next Wake.
    /// </summary>
    static readonly List<GameObject> asleep = new();

    /// <summary>
    /// Reset comes first so a second Boot starts from an empty engine, and quit is cleared for the
    /// same reason.
    /// </summary>
    public static void Boot()
    {
        Engine.Reset();
        quit = false;
        Application.quitting += () => quit = true;
        // Registered under the names the network manager gets as its online and offline scenes,
        // which LoadScene below also uses.
        Engine.scenes["Title"] = Title;
        Engine.scenes["Gameplay"] = Gameplay;
        controls = InputActionAsset.FromJson(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Controls.inputactions")));

        var eventSystem = Root("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        var manager = Root("NetworkManager");
        // Made with new GameObject rather than Root, so it is not in asleep and stays inactive
        // after Wake. Nothing under it is ever active or listed by Active or Look.
        prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        // Must run before the manager's Set, which needs player and disconnectNotice.
        Prefabs();
        Set(manager.AddComponent<MyNetworkManager>(), "playerPrefab", player, "maxConnections", 4, "onlineScene", "Gameplay",
            "offlineScene", "Title", "DisconnectNoticeMenuPrefab", disconnectNotice);
        manager.AddComponent<SteamManager>();
        // These three survive scene loads, while everything Title and Gameplay build belongs to
        // its scene.
        foreach (var g in new[] { eventSystem, manager, prefabs }) UnityEngine.Object.DontDestroyOnLoad(g);
        // Wakes the event system and network manager before Title is loaded. The frame after it
        // puts Title in place before Boot returns.
        Wake();
        SceneManager.LoadScene("Title");
        Engine.Frame();
    }

    /// <summary>
    /// The player is built whole, components first and then the fields that point between them.
    /// </summary>
    static void Prefabs()
    {
        player = Obj("Player", prefabs);
        Set(player.AddComponent<CharacterController>(), "height", 2f);
        var animator = Set(player.AddComponent<Animator>(), "triggerStates", new[] {
            new Animator.TriggerState { trigger = "softLanding", state = "SoftLanding", length = 0.4f },
            new Animator.TriggerState { trigger = "hardLanding", state = "HardLanding", length = 0.8f } });
        var networkAnimator = Set(player.AddComponent<NetworkAnimator>(), "animator", animator);
        var playerScript = player.AddComponent<Player>();
        player.AddComponent<ChatBehaviour>();
        var controller = player.AddComponent<PlayerController>();
        var animation = Set(player.AddComponent<AnimationController>(), "animator", animator, "networkAnimator", networkAnimator);
        var input = Set(player.AddComponent<PlayerInput>(), "actions", controls, "defaultActionMap", "PlayerControls");
        var reader = player.AddComponent<InputReader>();
        // Head sits 0.8 above the player's origin and is the look-at target for both camera modes.
        var head = Obj("Head", player, 0.8f);
        var nameTag = Text("NameTag", player);
        nameTag.transform.localPosition = new Vector3(0, 1.3f, 0);
        nameTag.gameObject.AddComponent<FaceMainCamera>();
        var detector = Obj("InteractionDetector", player);
        // A trigger box 3 wide, 2 high and 3 deep around the player, on its own child object.
        Set(detector.AddComponent<BoxCollider>(), "isTrigger", true, "size", new Vector3(3, 2, 3));
        interactionPrompt = Text("InteractionPrompt", prefabs, "Press Interact to pet the cat").gameObject;
        var detectorScript = Set(detector.AddComponent<InteractionDetector>(), "playerScript", playerScript, "InteractionUIPrefab", interactionPrompt);
        // Names and values alternate, as in every Set call.
        Set(playerScript, "ComponentsForPlayerAuthority", new Component[] { controller, reader, input, animation },
            "ObjectsForPlayerAuthority", new[] { detector }, "interactionDetector", detectorScript,
            "CharacterModelToFollow", player.transform, "playerNameTagText", nameTag, "cameraLookAtTargets", new[] {
                new Player.CameraLookAtTarget { cameraModeName = "Explore", lookAtTarget = head.transform },
                new Player.CameraLookAtTarget { cameraModeName = "Aiming", lookAtTarget = head.transform } });

        meow = Text("Meow", prefabs, "Meow!").gameObject;

        // Closer gives each menu a button that destroys the menu object itself.
        quitPopUp = UI("QuitPopUp", prefabs);
        var quitMenu = quitPopUp.AddComponent<QuitPopUpMenu>();
        Button("ToTitle", quitPopUp, quitMenu.QuitToTitleOnClick);
        Button("ToDesktop", quitPopUp, quitMenu.QuitToDesktopOnClick);
        Closer("Cancel", quitPopUp);

        optionsMenu = UI("OptionsMenu", prefabs);
        var options = optionsMenu.AddComponent<Options>();
        // Both sliders are parented under optionsMenu, which is set just above.
        Set(options, "mouseSensitivityXSlider", Slider("MouseX", options.OnSliderValueChangeMouseSensitivityX),
            "mouseSensitivityYSlider", Slider("MouseY", options.OnSliderValueChangeMouseSensitivityY));
        Button("Defaults", optionsMenu, options.DefaultSettingsConfirmOnClick);
        Closer("Close", optionsMenu);

        disconnectNotice = UI("DisconnectNotice", prefabs);
        Text("Message", disconnectNotice, "Lost the connection to the host.");
        Closer("OK", disconnectNotice);
    }

    /// <summary>
    /// Every root is built asleep and woken together at the end, after all fields and listeners are
    /// in place.
    /// </summary>
    static void Title()
    {
        var titleInput = Root("TitleInput");
        Root("Settings").AddComponent<InitializePlayerPrefs>();
        var canvas = Root("TitleCanvas", true);
        var main = UI("MainMenu", canvas);
        var join = UI("JoinMenu", canvas);
        var menus = canvas.AddComponent<MenuManager>();
        menus.menus = new[] { new MenuManager.Menu { menuName = "main", menuObject = main }, new MenuManager.Menu { menuName = "join", menuObject = join } };
        var lobby = canvas.AddComponent<SteamLobby>();

        var codeNameButton = Button("CodeNameButton", main, lobby.CodeNameInputOnClick);
        // The input field is a child of the button that opens it, not of the menu.
        var codeNameInput = Input("CodeNameInput", codeNameButton, lobby.CodeNameInputOnEndEdit);
        var codeNameWarning = Text("CodeNameWarning", main);
        var host = Button("Host", main, lobby.HostSessionOnClick);
        Button("Join", main, lobby.JoinSessionOnClick);
        var options = UI("Options", main);
        // Options gets its Button through Click rather than Button, because the listener is a
        // method of the InstantiateViaButton added to that same object just before.
        Click(options, Set(options.AddComponent<InstantiateViaButton>(), "PrefabToInstantiate", optionsMenu, "newObjectParent", canvas.transform).InstantiateOnClick);
        Set(main.AddComponent<DefaultButtonSelect>(), "ButtonToDefaultSelect", host);

        var joinCodeButton = Button("JoinCodeButton", join, lobby.JoinCodeInputOnClick);
        var joinCodeInput = Input("JoinCodeInput", joinCodeButton, lobby.JoinCodeInputOnEndEdit);
        var joinCodeWarning = Text("JoinCodeWarning", join);
        var enter = Button("Enter", join, lobby.EnterJoinCodeOnClick);
        Button("Back", join, lobby.BackFromJoinMenuOnClick);
        Set(join.AddComponent<DefaultButtonSelect>(), "ButtonToDefaultSelect", enter);

        Set(lobby, "CodeNameInputButton", codeNameButton, "JoinCodeInputButton", joinCodeButton, "codeNameInputField", codeNameInput,
            "codeNameWarningText", codeNameWarning, "joinCodeInputField", joinCodeInput, "joinCodeWarningText", joinCodeWarning);
        Set(titleInput.AddComponent<PlayerInput>(), "actions", controls, "defaultActionMap", "TitleControls");
        Set(titleInput.AddComponent<TitleInputReader>(), "JoinMenu", join, "CodeNameInputObject", codeNameInput.gameObject, "JoinCodeInputObject", joinCodeInput.gameObject);
        Wake();
    }

    static void Gameplay()
    {
        // The first Wake activates only EventManager, so it is active before GameState and the
        // rest are created. The Wake at the end wakes everything else.
        Root("EventManager").AddComponent<EventManager>();
        Wake();
        Root("GameState").AddComponent<GameState>();
        var mainCamera = Root("Main Camera");
        mainCamera.AddComponent<CinemachineBrain>();
        var cameras = Root("Cameras");
        var explore = Obj("ExploreCam", cameras);
        var freeLook = explore.AddComponent<CinemachineFreeLook>();
        // All three orbits get radius 5.
        for (int i = 0; i < 3; i++) freeLook.m_Orbits[i].m_Radius = 5;
        explore.AddComponent<CameraZoom>();
        var aiming = Obj("AimingCam", cameras);
        aiming.AddComponent<CinemachineVirtualCamera>();
        Set(cameras.AddComponent<CameraController>(), "MainCamera", mainCamera, "startingCamera", "Explore", "cameras", new[] {
            new CameraController.CinemachineCamera { cameraModeName = "Explore", cameraObject = explore },
            new CameraController.CinemachineCamera { cameraModeName = "Aiming", cameraObject = aiming } });
        // A 20 by 1 by 20 box centred half a unit down, so its top face is at y = 0.
        Set(Root("Ground").AddComponent<BoxCollider>(), "center", new Vector3(0, -0.5f, 0), "size", new Vector3(20, 1, 20));
        // Players start 2.5 above the ground's top face.
        Root("SpawnPoint").AddComponent<NetworkStartPosition>().transform.position = new Vector3(0, 2.5f, 0);
        var cat = Root("Cat");
        cat.transform.position = new Vector3(4, 0.5f, 4);
        Set(cat.AddComponent<Cat>(), "DisplayObjectPrefab", meow, "boxCollider", cat.AddComponent<BoxCollider>());

        var canvas = Root("Canvas", true);
        var chat = UI("Chat", canvas);
        var chatUI = chat.AddComponent<ChatUI>();
        // Passing null leaves the chat field with no end-edit listener.
        var chatInput = Input("ChatInput", chat, null);
        var openChat = Button("OpenChat", chat, chatUI.OpenChatOnClick);
        var closeChat = Button("CloseChat", chat, chatUI.CloseChatOnClick);
        var chatOutput = UI("ChatOutput", chat);
        Set(chatUI, "ChatInputObject", chatInput.gameObject, "OpenChatButton", openChat, "CloseChatButton", closeChat,
            "ChatOutputScrollContainer", chatOutput.transform, "chatOutputText", Text("ChatText", chatOutput));

        var gameplayUI = UI("GameplayUI", canvas);
        var hud = UI("HUD", gameplayUI);
        Text("Controls", hud, "Move, Sprint, Jump, Zoom, OpenChat, PauseGame, Interact, ToggleAimingMode");
        Set(gameplayUI.AddComponent<GameplayUI>(), "GameplayUIContainer", hud);

        var pause = UI("PauseMenu", canvas);
        var pauseMenu = pause.AddComponent<PauseMenu>();
        var container = UI("PauseContainer", pause);
        Set(pauseMenu, "PauseMenuContainer", container, "joinCodeText", Text("JoinCodeText", container),
            "QuitPopUpMenuPrefab", quitPopUp, "OptionsMenuPrefab", optionsMenu);
        Button("CopyJoinCode", container, pauseMenu.CopyJoinCodeOnClick);
        Button("Options", container, pauseMenu.OptionsOnClick);
        Button("Quit", container, pauseMenu.QuitOnClick);
        Button("Resume", container, pauseMenu.BackInPauseMenu);
        Wake();
    }

    // Roots are built asleep and woken together once their fields are set.
    static GameObject Root(string name, bool ui = false)
    {
        // UI roots get a RectTransform in place of a Transform.
        var g = new GameObject(name, ui ? typeof(RectTransform) : typeof(Transform));
        g.SetActive(false);
        asleep.Add(g);
        return g;
    }

    static void Wake()
    {
        // Clearing the list means the next scene's Wake touches only its own roots.
        foreach (var g in asleep) g.SetActive(true);
        asleep.Clear();
    }

    static GameObject Obj(string name, GameObject parent, float y = 0, bool ui = false)
    {
        var g = new GameObject(name, ui ? typeof(RectTransform) : typeof(Transform));
        // With worldPositionStays false the position is taken relative to the parent, so the local
        // height set next is measured from the parent.
        g.transform.SetParent(parent.transform, false);
        g.transform.localPosition = new Vector3(0, y, 0);
        return g;
    }

    static GameObject UI(string name, GameObject parent) => Obj(name, parent, ui: true);

    // Sets serialized fields by name, as the editor does.
    public static T Set<T>(T component, params object[] fields)
    {
        // Arguments alternate field name and value: Set(c, "height", 2f) writes 2 into c's height
        // field, and each value must fit the field's type.
        for (int i = 0; i < fields.Length; i += 2) Field(component.GetType(), (string)fields[i]).SetValue(component, fields[i + 1]);
        return component;
    }

    /// <summary>
    /// Climbs through base types, because GetField with these flags does not return a private field
    /// declared on a base class. A name on no class in the chain reaches a null type and throws.
    /// </summary>
    static FieldInfo Field(Type type, string name) =>
        type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) ?? Field(type.BaseType, name);

    static GameObject Click(GameObject g, UnityAction onClick)
    {
        // Adds the Button to an existing object, so a component already on that object can supply
        // the listener.
        g.AddComponent<Button>().onClick.AddListener(onClick);
        return g;
    }

    static GameObject Button(string name, GameObject parent, UnityAction onClick) => Click(UI(name, parent), onClick);

    /// <summary>
    /// Builds a button under the menu that destroys the whole menu when clicked.
    /// </summary>
    static void Closer(string name, GameObject menu)
    {
        var g = UI(name, menu);
        Click(g, Set(g.AddComponent<DestroyViaButton>(), "objectToDestroy", menu).DestroyOnClick);
    }

    static TMP_Text Text(string name, GameObject parent, string text = "")
    {
        var t = UI(name, parent).AddComponent<TMP_Text>();
        t.text = text;
        return t;
    }

    static TMP_InputField Input(string name, GameObject parent, UnityAction onEndEdit)
    {
        var field = UI(name, parent).AddComponent<TMP_InputField>();
        // A null listener is skipped, leaving the field with no end-edit handler.
        if (onEndEdit != null) field.onEndEdit.AddListener(onEndEdit);
        return field;
    }

    static Slider Slider(string name, UnityAction onValueChanged)
    {
        // Always parented under optionsMenu, so it works only once that field is set.
        var slider = UI(name, optionsMenu).AddComponent<Slider>();
        slider.onValueChanged.AddListener(onValueChanged);
        return slider;
    }
}
