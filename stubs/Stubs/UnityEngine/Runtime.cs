// Stand-in for UnityEngine (Unity's engine cannot run here): Time (follows the frames of Player),
// Application, Screen, Display, Debug (to the console), Input and Resources.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time
        {
            get { return (float)Player.s_dTime; }
        }

        // no real clock: it follows the frames too
        public static float realtimeSinceStartup
        {
            get { return (float)Player.s_dTime; }
        }

        public static float deltaTime
        {
            get { return Player.s_fDeltaTime; }
        }

        public static int frameCount
        {
            get { return Player.s_iFrame; }
        }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
        public static bool runInBackground;
        public static string lastOpenedURL;     // stand-in only: the last address OpenURL was given

        public static string productName
        {
            get { return "Launcher"; }
        }

        public static string dataPath
        {
            get { return Directory.GetCurrentDirectory().Replace('\\', '/'); }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static void Quit()
        {
            Player.s_bQuit = true;
        }

        // no browser here: says which address it would open
        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("Application.OpenURL: " + url);
        }

        internal static void ResetSettings()
        {
            targetFrameRate = -1;
            runInBackground = false;
            lastOpenedURL = null;
        }
    }

    public static class Screen
    {
        private static int s_iWidth = 1280;
        private static int s_iHeight = 720;
        private static bool s_bFullScreen;

        public static int width
        {
            get { return s_iWidth; }
        }

        public static int height
        {
            get { return s_iHeight; }
        }

        public static bool fullScreen
        {
            get { return s_bFullScreen; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_iWidth = width;
            s_iHeight = height;
            s_bFullScreen = fullscreen;
        }

        internal static void ResetSettings()
        {
            s_iWidth = 1280;
            s_iHeight = 720;
            s_bFullScreen = false;
        }
    }

    public class Display
    {
        public static Display[] displays = new Display[] { new Display() };

        public void Activate()
        {
            // one display, always on
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine("[Log] " + message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("[Warning] " + message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("[Error] " + message);
        }
    }

    public static class Input
    {
        // set by the host (there is no mouse here)
        public static Vector3 mousePosition { get; set; }
    }

    public static class Resources
    {
        // no asset files here: a blank placeholder of the asked type, named by the path
        public static T Load<T>(string path) where T : Object
        {
            T kAsset = (T)Activator.CreateInstance(typeof(T), true);
            kAsset.name = path;
            return kAsset;
        }
    }
}
