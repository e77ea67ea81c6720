// Stand-in for the engine's Application, Time, Debug, Input, Random, Mathf, Screen, Social and
// SystemLanguage. The data folder (persistentDataPath) is the setting PERSISTENT_DATA_PATH; time is a
// fixed step of 1/60 s; the screen is a phone's, 750 x 1334; no key is ever down; the network is
// reached through a local network; debug lines are drawn only in the editor, so here not at all.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static event Action<bool> focusChanged;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "drawgame");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static NetworkReachability internetReachability
        {
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Application.OpenURL(" + url + ")");
        }

        internal static void RaiseFocusChanged(bool focus)
        {
            if (focusChanged != null)
            {
                focusChanged(focus);
            }
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork,
    }

    public static class Time
    {
        public static float deltaTime
        {
            get { return 1f / 60f; }
        }

        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine(message);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        public static void LogException(Exception exception)
        {
            Console.WriteLine(exception);
        }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyDown(string name)
        {
            return false;
        }
    }

    public static class Random
    {
        static System.Random sRandom = new System.Random();

        /// <summary>An int from min up to, not including, max (min when max is not above it).</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : sRandom.Next(min, max);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }

    public static class Screen
    {
        public static int width
        {
            get { return 750; }
        }

        public static int height
        {
            get { return 1334; }
        }
    }

    public static class Social
    {
        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("Social.ShowLeaderboardUI()");
        }
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
    }
}
