// Stand-in for Unity's Application: the values the host gives (version, names, paths); Quit only raises a flag that the host reads.
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string version { get; set; } = "1.0";

        public static string productName { get; set; } = "Games";

        public static string identifier { get; set; } = "";

        public static string dataPath { get; set; } = Directory.GetCurrentDirectory();

        public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool runInBackground { get; set; }

        // Stand-in only: set by Quit; the host ends the run when it sees it.
        public static bool QuitRequested { get; set; }

        public static void Quit()
        {
            QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }
}
