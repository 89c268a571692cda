// Stand-in for the Native File Browser package (NativeFileBrowser, not available here): only the members this
// project calls. There is no desktop here to show a dialog: it answers with the file chosen beforehand
// (FileDialogChoice), or ends as if the user cancelled it.
namespace NativeFileBrowser
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public static class StandaloneFileBrowser
    {
        public static string[] OpenFilePanel(string title, ExtensionFilter[] extensions, bool multiselect)
        {
            string path = FileDialogChoice.Take();
            return path == null ? new string[0] : new[] { path };
        }
    }
}
