// Stand-in for crosstales' File Browser (Crosstales.FB, not available here): only the members this project calls.
// There is no desktop here to show a dialog, so every dialog ends as if the user cancelled it, and the
// Show* calls only log.
using UnityEngine;

namespace Crosstales.FB
{
    public class FileBrowser
    {
        public static FileBrowser Instance { get; } = new FileBrowser();

        public string OpenSingleFile(string title, string directory, string defaultName, params string[] extensions) => string.Empty;

        public string[] OpenFiles(string title, string directory, string defaultName, params string[] extensions) => new string[0];

        public string OpenSingleFolder(string title, string directory) => string.Empty;

        public static void ShowFolder(string path) => Debug.Log("FileBrowser: no desktop to show folder " + path);

        public static void ShowFile(string path) => Debug.Log("FileBrowser: no desktop to show file " + path);
    }
}
