// Stand-in for UnityEngine's Application, Debug, Screen and Handheld: the app's settings and log, reporting to
// StandIn (log, logLines, openedUrls, quitRequested, vibrations).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// OpenURL here only records and logs the link, Quit only sets a flag and saves PlayerPrefs,
    /// and Screen stays fixed at 1080 by 1920, unlike Unity.
    /// </summary>
    public static class Application
    {
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(StandIn.persistentDataPath); return StandIn.persistentDataPath; }
        }

        public static void OpenURL(string url)
        {
            StandIn.openedUrls.Add(url);
            Debug.Log("OpenURL: " + url);
        }

        public static void Quit()
        {
            StandIn.quitRequested = true;
            PlayerPrefs.Save();
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild => true;
        public static void Log(object message) => Write(message == null ? "Null" : message.ToString());
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
        public static void LogException(Exception exception) => Write("Error: " + exception);

        static void Write(string line)
        {
            StandIn.log?.WriteLine(line);
            StandIn.logLines.Add(line);
        }
    }

    public static class Screen
    {
        public static int width { get; } = 1080;
        public static int height { get; } = 1920;
    }

    public static class Handheld
    {
        public static void Vibrate() => StandIn.vibrations++;
    }
}
