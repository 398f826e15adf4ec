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
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        // the display's own size (one 1920x1080 display stands in)
        public static Resolution currentResolution
        {
            get { return new Resolution { width = 1920, height = 1080 }; }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The fullscreen flag is ignored; Unity also switches the window mode with it.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
    }

    public class Display
    {
        public static Display[] displays = { new Display() };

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

        public static void LogError(object message)
        {
            Console.Out.WriteLine("[Error] " + message);
        }
    }

    public static class Input
    {
        // no mouse here
        public static Vector3 mousePosition { get; }
    }

    public static class Resources
    {
        // no asset files here: a blank placeholder of the asked type
        public static T Load<T>(string path) where T : Object
        {
            // Never null here, unlike Unity, which gives null for a path with no asset.
            return (T)Activator.CreateInstance(typeof(T));
        }
    }
}
