// Stand-in for the studio's unpublished DeRail_2D engine: GUI callback registry (written from the game's callers).
using System;
using System.Collections.Generic;
using DeRail_2D.Components.GUI.Controls;

namespace DeRail_2D.Components.GUI
{
    /// <summary>Named callbacks the GUI library refers to: control callbacks and screen activate callbacks.</summary>
    public static class GUIDelegateManager
    {
        static readonly Dictionary<string, Action<GUIControl>> controlCallbacks = new Dictionary<string, Action<GUIControl>>();
        static readonly Dictionary<string, Action<GUI>> guiCallbacks = new Dictionary<string, Action<GUI>>();

        public static void Add(string name, Action<GUIControl> callback)
        {
            lock (controlCallbacks)
                controlCallbacks[name] = callback;
        }

        public static void GUIAdd(string name, Action<GUI> callback)
        {
            lock (guiCallbacks)
                guiCallbacks[name] = callback;
        }

        /// <summary>Runs the named control callback; no name means no callback.</summary>
        internal static void Invoke(string name, GUIControl control)
        {
            if (!string.IsNullOrEmpty(name))
                Find(controlCallbacks, name)(control);
        }

        internal static void Invoke(string name, GUI gui)
        {
            if (!string.IsNullOrEmpty(name))
                Find(guiCallbacks, name)(gui);
        }

        static T Find<T>(Dictionary<string, T> callbacks, string name)
        {
            lock (callbacks)
            {
                T callback;
                if (!callbacks.TryGetValue(name, out callback))
                    throw new KeyNotFoundException("No GUI callback registered as \"" + name + "\".");
                return callback;
            }
        }
    }
}
