// Stand-in for the user of the file dialogs (no desktop here): the files the next dialog answers with, once. It answers
// Comdlg32's GetOpenFileName/GetSaveFileName (the native stand-in in this folder, which keeps the choice and answers a
// dialog that allows several files with all of them) and the NativeFileBrowser and Crosstales dialogs (the first file).
// A host sets it before the dialog opens; PROGRAM_FILE sets one file at the start.
using System;
using System.Linq;
using System.Runtime.InteropServices;

public static class FileDialogChoice
{
    static string s_Choice = Environment.GetEnvironmentVariable("PROGRAM_FILE");   // where the native stand-in is not built

    [DllImport("Comdlg32.dll")] static extern void Comdlg32_SetChoice(string path);
    [DllImport("Comdlg32.dll")] static extern string Comdlg32_TakeChoice();

    // The files the next dialog answers with (the native stand-in keeps them one a line); none, null or "" makes it end
    // as cancelled.
    public static void Set(params string[] paths)
    {
        string choice = paths == null ? null : string.Join("\n", paths.Where(p => !string.IsNullOrEmpty(p)));
        try { Comdlg32_SetChoice(choice); }
        catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException) { s_Choice = choice; }
    }

    // The first file chosen, for a dialog that opens now (null: cancelled); the next dialog has none unless it is set again.
    internal static string Take()
    {
        string path;
        try { path = Comdlg32_TakeChoice(); }
        catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException) { path = s_Choice; s_Choice = null; }
        return string.IsNullOrEmpty(path) ? null : path.Split('\n')[0];
    }
}
