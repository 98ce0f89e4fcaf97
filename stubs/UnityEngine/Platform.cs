// Stand-in for Unity's Time, Input, Screen, Application, QualitySettings, LayerMask, Debug and WWW (engine core), written from their callers in src/.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Advanced by StandIn.Player.Frame.</summary>
    public static class Time
    {
        internal static double s_Time;
        internal static double s_UnscaledTime;

        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        internal static int s_FrameCount;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>Fed by StandIn.Player.SetPointer/PressKey: one pointer (mouse button 0 and the single touch).</summary>
    public static class Input
    {
        internal static bool s_Pressed;
        internal static readonly HashSet<KeyCode> s_PendingKeys = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButton(int button) => button == 0 && s_Pressed;
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);

        internal static void BeginFrame()
        {
            s_KeysDown.Clear();
            s_KeysDown.UnionWith(s_PendingKeys);
            s_PendingKeys.Clear();
        }

        internal static void Clear()
        {
            s_Pressed = false;
            mousePosition = Vector3.zero;
            s_PendingKeys.Clear();
            s_KeysDown.Clear();
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at a 1080 by 1920 portrait screen, while Unity reports the real display size.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        public static void OpenURL(string url)
        {
            // Only prints the URL, while Unity opens it outside the application.
            Console.WriteLine("[Application] OpenURL " + url);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public struct LayerMask
    {
        private static readonly List<string> s_Layers = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };

        /// <summary>Built-in layers, then user layers numbered from 8 as they are first named.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            // Unity gives -1 for an unknown layer name. Here such a name takes the next free
            // index, and -1 comes back only once 32 names exist.
            if (!s_Layers.Contains(layerName) && s_Layers.Count < 32)
            {
                s_Layers.Add(layerName);
            }
            return s_Layers.IndexOf(layerName);
        }
    }

    public static class Debug
    {
        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("[Warning] " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("[Error] " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("[Exception] " + exception);
        }
    }

    public class WWW
    {
        /// <summary>Escapes like Unity: a space becomes '+'.</summary>
        public static string EscapeURL(string s)
        {
            return System.Net.WebUtility.UrlEncode(s);
        }
    }
}
