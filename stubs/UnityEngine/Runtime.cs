// Stand-in for UnityEngine's runtime services: Time (0.02 s frames), PlayerPrefs in memory, Cursor,
// Debug.Log to standard output, Application.Quit, the clipboard (TextEditor, GUIUtility), Canvas,
// SceneManager, and the mouse's movement in this frame, which Cinemachine reads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float time => Engine.frameCount * 0.02f;
    }

    public static class Input
    {
        internal static Vector2 mouse;

        // What the mouse does here: it moves by that much during the next frame.
        public static void MoveMouse(float x, float y) => mouse = new Vector2(x, y);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, float> prefs = new();
        public static float GetFloat(string key) => prefs.GetValueOrDefault(key);
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteAll() => prefs.Clear();
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Application
    {
        public static event Action quitting;
        public static void Quit() => quitting?.Invoke();
        internal static void Reset() => quitting = null;
    }

    public static class GUIUtility
    {
        public static string systemCopyBuffer { get; set; } = "";
    }

    public class TextEditor
    {
        public string text = "";
        bool selected;
        public void SelectAll() => selected = true;
        public void Copy() { if (selected) GUIUtility.systemCopyBuffer = text; }
    }

    public static class Canvas
    {
        // No layout runs here, so there is nothing to bring up to date.
        public static void ForceUpdateCanvases() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Destroys every root not kept by DontDestroyOnLoad, then builds the scene from the builder
        // registered in Engine.scenes.
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}
