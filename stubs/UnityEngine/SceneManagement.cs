// Stand-in for the Unity engine: scenes are built by the host under their names.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        public static string activeScene { get; private set; }

        /// <summary>The host registers the code that makes a scene's objects.</summary>
        public static void Add(string name, Action build) => scenes[name] = build;

        /// <summary>Replaces the running scene at the end of the frame, or at once between frames.</summary>
        public static void LoadScene(string name)
        {
            Engine.pending = name;
            Engine.Load();
        }

        internal static void Build(string name)
        {
            activeScene = name;
            scenes[name]();
        }
    }
}
