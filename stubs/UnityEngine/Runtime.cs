// Stand-in for Unity's runtime services: Time (scaled game time stepped by EngineLoop), Input (keys
// fed by the host), Debug (to standard output; errors are counted), Application and its enums.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_FixedTime;
        internal static float s_DeltaTime;
        internal static bool s_InFixed;

        /// <summary>Scaled game time; inside FixedUpdate the time of the fixed step.</summary>
        public static float time => (float)(s_InFixed ? s_FixedTime : s_Time);
        /// <summary>The frame's scaled step; fixedDeltaTime inside FixedUpdate.</summary>
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_DeltaTime;
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Reset()
        {
            s_Time = s_FixedTime = 0;
            s_DeltaTime = 0;
            s_InFixed = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> s_Held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_NextFrame = new HashSet<KeyCode>(), s_ThisFrame = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode key) => s_Held.Contains(key) || s_ThisFrame.Contains(key);
        public static bool GetKeyDown(KeyCode key) => s_ThisFrame.Contains(key);

        /// <summary>Stand-in only: holds or releases a key; pressing it also counts as a key-down next frame.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held && s_Held.Add(key)) s_NextFrame.Add(key);
            else if (!held) s_Held.Remove(key);
        }

        /// <summary>Stand-in only: the key goes down (GetKeyDown and GetKey) for the next frame only.</summary>
        public static void TapKey(KeyCode key) => s_NextFrame.Add(key);

        internal static void BeginFrame()
        {
            (s_ThisFrame, s_NextFrame) = (s_NextFrame, s_ThisFrame);
            s_NextFrame.Clear();
        }

        internal static void EndFrame() => s_ThisFrame.Clear();

        internal static void Reset()
        {
            s_Held.Clear();
            s_NextFrame.Clear();
            s_ThisFrame.Clear();
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276,
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message ?? "Null");

        /// <summary>Counted in EngineLoop.ErrorCount.</summary>
        public static void LogError(object message)
        {
            EngineLoop.ErrorCount++;
            Console.Out.WriteLine("Error: " + (message ?? "Null"));
        }

        /// <summary>Counted in EngineLoop.ErrorCount.</summary>
        public static void LogException(Exception exception)
        {
            EngineLoop.ErrorCount++;
            Console.Out.WriteLine("Exception: " + exception);
        }
    }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Unknown = 43 }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>Settable by the host and tests; saves land next to this folder. Forward slashes, as Unity's.</summary>
        public static string dataPath { get; set; } = Path.GetFullPath("Game_Data").Replace('\\', '/');
        public static string persistentDataPath => dataPath;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static RuntimePlatform platform { get; set; } = OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;

        /// <summary>Sets EngineLoop.QuitRequested; OnApplicationQuit goes out at the end of the frame.</summary>
        public static void Quit() => EngineLoop.QuitRequested = true;
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
    }
}
