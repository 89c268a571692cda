// Stand-in for Moodkie's Easy Save 3 (ES3, global namespace; not available here): only the member this project
// calls. A relative path is taken under Application.persistentDataPath, as Easy Save does.
using System.IO;
using UnityEngine;

public static class ES3
{
    public static bool FileExists(string filePath)
    {
        if (string.IsNullOrEmpty(filePath)) return false;
        return File.Exists(Path.IsPathRooted(filePath) ? filePath : Path.Combine(Application.persistentDataPath, filePath));
    }
}
