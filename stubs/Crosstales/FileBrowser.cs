// Stand-in for crosstales' File Browser (Crosstales.FB, not available here): only the members this project calls.
// There is no desktop here to show a dialog: a dialog answers with the file or folder chosen beforehand
// (FileDialogChoice), or ends as if the user cancelled it; the Show* calls only log.
using UnityEngine;

namespace Crosstales.FB
{
    public class FileBrowser
    {
        public static FileBrowser Instance { get; } = new FileBrowser();

        public string OpenSingleFile(string title, string directory, string defaultName, params string[] extensions) => FileDialogChoice.Take() ?? string.Empty;

        public string[] OpenFiles(string title, string directory, string defaultName, params string[] extensions)
        {
            string path = FileDialogChoice.Take();
            return path == null ? new string[0] : new[] { path };
        }

        public string OpenSingleFolder(string title, string directory) => FileDialogChoice.Take() ?? string.Empty;

        public static void ShowFolder(string path) => Debug.Log("FileBrowser: no desktop to show folder " + path);

        public static void ShowFile(string path) => Debug.Log("FileBrowser: no desktop to show file " + path);
    }
}
