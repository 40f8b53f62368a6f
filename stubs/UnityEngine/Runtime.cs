// Stand-in for the Unity engine: time, input, cursor, quitting and saved prefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A frame adds its length times timeScale to time, so timeScale 0 pauses the game.</summary>
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        public static float timeScale = 1f;
    }

    public enum KeyCode { Tab, Q, Alpha1, Alpha2, Alpha3, Alpha4, Escape, LeftShift }

    /// <summary>
    /// The host fills held (KeyCode names, "Fire1", "Jump") and axes ("Vertical", "Mouse X", ...)
    /// for each frame.
    /// </summary>
    public static class Input
    {
        public static readonly HashSet<string> held = new HashSet<string>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static HashSet<string> last = new HashSet<string>();

        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
        public static bool GetKeyDown(KeyCode key) => held.Contains(key.ToString()) && !last.Contains(key.ToString());
        public static bool GetButton(string name) => held.Contains(name);
        public static bool GetButtonUp(string name) => !held.Contains(name) && last.Contains(name);
        public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0f;
        internal static void EndFrame() => last = new HashSet<string>(held);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class Application
    {
        /// <summary>Set by Quit; the host's loop stops.</summary>
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    /// <summary>Kept in a small file beside the program, so that values outlive a restart.</summary>
    public static class PlayerPrefs
    {
        static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

        static Dictionary<string, float> Load() => !File.Exists(file) ? new Dictionary<string, float>()
            : File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture));

        /// <summary>0 where nothing was saved.</summary>
        public static float GetFloat(string key) => Load().TryGetValue(key, out var v) ? v : 0f;

        public static void SetFloat(string key, float value)
        {
            var prefs = Load();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
        }
    }
}
