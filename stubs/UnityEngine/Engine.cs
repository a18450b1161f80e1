// Stand-in for Unity's small engine classes: Time, Debug (to the console), Mathf, Random,
// Application, Input, KeyCode and GUILayout, with the host hooks each names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            EngineLoop.exceptions.Add(exception);
            LogError(exception);
        }
    }

    public static class Mathf
    {
        public static int Max(int a, int b) { return Math.Max(a, b); }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>Whole numbers: min included, max excluded.</summary>
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Application
    {
        static string persistent, streaming;

        /// <summary>Addresses OpenURL was asked to open (the host's record).</summary>
        public static readonly List<string> openedURLs = new List<string>();
        /// <summary>Set once Quit was called (the host ends its loop).</summary>
        public static bool isQuitting { get; private set; }

        static string Folder(string path)
        {
            Directory.CreateDirectory(path);
            return path;
        }

        public static string persistentDataPath
        {
            get { return Folder(persistent ?? Path.Combine(AppContext.BaseDirectory, "persistent")); }
            set { persistent = value; }
        }

        public static string streamingAssetsPath
        {
            get { return Folder(streaming ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets")); }
            set { streaming = value; }
        }

        /// <summary>
        /// Unity returns the product name from the player settings, but this stub gives the entry
        /// assembly's name, or a fixed text when there is none.
        /// </summary>
        public static string productName
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                return entry != null ? entry.GetName().Name : "Assembly-CSharp";
            }
        }

        /// <summary>
        /// A fixed text in this stub, while Unity reports the version of the engine that is
        /// running.
        /// </summary>
        public static string unityVersion { get { return "5.6 (engine stand-in)"; } }

        /// <summary>
        /// Unity opens the address with the system's handler, whereas this stub only logs it and
        /// records it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
            openedURLs.Add(url);
        }

        /// <summary>
        /// Unity ends the running player, but this stub only logs the call and raises isQuitting.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            isQuitting = true;
        }

        internal static void Clear()
        {
            openedURLs.Clear();
            isQuitting = false;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Return = 13,
        Escape = 27,
        Space = 32
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>The host presses a key for the next frame.</summary>
        public static void PressKey(KeyCode key) { down.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        internal static void EndFrame() { down.Clear(); }
    }

    public static class GUILayout
    {
        /// <summary>The labels OnGUI drew in the last frame (the host's view of the screen).</summary>
        public static readonly List<string> labels = new List<string>();

        /// <summary>
        /// Both methods are empty here, unlike Unity, where they lay out the following controls in
        /// a row.
        /// </summary>
        public static void BeginHorizontal(string style) { }
        public static void EndHorizontal() { }
        public static void Label(string text) { labels.Add(text); }
    }
}
