/// <summary>
/// String keys for EventManager. PlayerController listens for JUMP and raises FALLING and LANDING,
/// while the other keys name chat, pause menu, aiming and interact events.
/// </summary>
public class Events
{
    public static string JUMP = "jump";
    public static string FALLING = "falling";
    public static string LANDING = "landing";
    public static string OPEN_CHAT = "openChat";
    public static string CLOSE_CHAT = "closeChat";
    public static string OPEN_PAUSE_MENU = "openPauseMenu";
    public static string CLOSE_PAUSE_MENU = "closePauseMenu";
    public static string BACK_PAUSE_MENU = "backPauseMenu";
    public static string SEND_CHAT_MESSAGE = "sendChatMessage";
    public static string TOGGLE_AIMING_MODE = "toggleAimingMode";

    public static string INTERACT = "interact";
}
