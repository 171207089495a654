// Stand-in for UnityEngine.Application (Unity engine): data paths, version, Quit (sends
// OnApplicationQuit; the host stops on Engine.QuitRequested) and the log events.
using System.IO;

namespace UnityEngine
{
    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string s_persistentDataPath;

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        public static string dataPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Assets"); }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(dataPath, "StreamingAssets"); }
        }

        // Set by the host or a test; defaults to <base directory>/PersistentData. The folder is created.
        public static string persistentDataPath
        {
            get
            {
                if (s_persistentDataPath == null) persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
                return s_persistentDataPath;
            }
            set
            {
                Directory.CreateDirectory(value);
                s_persistentDataPath = value;
                PlayerPrefs.ResetMemory();
            }
        }

        public static string version { get { return "1.1.0"; } }

        public static bool isEditor { get { return false; } }

        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.QuitRequested = true;
            World.SendToAll("OnApplicationQuit");
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            RaiseEach(logMessageReceivedThreaded, condition, stackTrace, type);
            RaiseEach(logMessageReceived, condition, stackTrace, type);
        }

        // A failing handler must not stop the others, nor log (which would recurse).
        static void RaiseEach(LogCallback handlers, string condition, string stackTrace, LogType type)
        {
            if (handlers == null) return;
            foreach (LogCallback h in handlers.GetInvocationList())
            {
                try
                {
                    h(condition, stackTrace, type);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Exception in a log handler: " + e);
                }
            }
        }
    }
}
