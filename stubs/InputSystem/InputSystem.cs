// Stand-in for Unity's Input System: the actions asset read from .inputactions JSON, PlayerInput
// delivering an action of its current map as On<Action>(InputValue) to the scripts on its object,
// InputValue, and gamepads.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace UnityEngine.InputSystem
{
    public class InputActionAsset
    {
        public InputActionMap[] actionMaps;

        public static InputActionAsset FromJson(string json)
        {
            var maps = JsonDocument.Parse(json).RootElement.GetProperty("maps").EnumerateArray();
            return new InputActionAsset
            {
                actionMaps = maps.Select(m => new InputActionMap
                {
                    name = m.GetProperty("name").GetString(),
                    actions = m.GetProperty("actions").EnumerateArray().Select(a => a.GetProperty("name").GetString()).ToArray(),
                }).ToArray(),
            };
        }

        public InputActionMap FindActionMap(string nameOrId) => actionMaps.FirstOrDefault(m => m.name == nameOrId);
    }

    public class InputActionMap
    {
        public string name;
        public string[] actions;
    }

    public class InputValue
    {
        readonly float[] values;
        public InputValue(params float[] values) => this.values = values;

        /// <summary>
        /// In this stub, Get builds only a Vector2 from the first two values or a float from the
        /// first. The Input System reads the control's own value.
        /// </summary>
        public T Get<T>() where T : struct
        {
            float x = values.Length > 0 ? values[0] : 0f, y = values.Length > 1 ? values[1] : 0f;
            return (T)(object)(typeof(T) == typeof(Vector2) ? new Vector2(x, y) : x);
        }
    }

    public class PlayerInput : Behaviour
    {
        public InputActionAsset actions;
        public string defaultActionMap;
        public InputActionMap currentActionMap { get; private set; }

        public void SwitchCurrentActionMap(string mapNameOrId) => currentActionMap = actions.FindActionMap(mapNameOrId);

        private void OnEnable() => currentActionMap ??= actions.FindActionMap(defaultActionMap);

        // What a device does here: false when the action is not in the current map.
        public bool Deliver(string action, InputValue value)
        {
            if (currentActionMap == null || !currentActionMap.actions.Contains(action)) return false;
            foreach (var script in gameObject.GetComponents<MonoBehaviour>()) if (script.enabled) Engine.Call(script, "On" + action, value);
            return true;
        }
    }

    public class Gamepad
    {
        internal static readonly List<Gamepad> devices = new();
        public static IReadOnlyList<Gamepad> all => devices;
    }

    public static class InputSystem
    {
        /// <summary>
        /// This AddDevice returns nothing, while the Input System's returns the device it added.
        /// </summary>
        public static void AddDevice<TDevice>() where TDevice : Gamepad, new() => Gamepad.devices.Add(new TDevice());
    }
}

namespace UnityEngine.InputSystem.UI
{
    public class InputSystemUIInputModule : Behaviour { }
}
