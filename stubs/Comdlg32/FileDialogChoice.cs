// Stand-in for the user of the file dialogs (no desktop here): the file the next dialog answers with, once. It answers
// Comdlg32's GetOpenFileName/GetSaveFileName (the native stand-in in this folder, which keeps the choice) and the
// NativeFileBrowser and Crosstales dialogs. A host sets it before the dialog opens; PROGRAM_FILE sets it at the start.
using System;
using System.Runtime.InteropServices;

public static class FileDialogChoice
{
    static string s_Choice = Environment.GetEnvironmentVariable("PROGRAM_FILE");   // where the native stand-in is not built

    [DllImport("Comdlg32.dll")] static extern void Comdlg32_SetChoice(string path);
    [DllImport("Comdlg32.dll")] static extern string Comdlg32_TakeChoice();

    // The file the next dialog answers with; null or "" makes it end as cancelled.
    public static void Set(string path)
    {
        try { Comdlg32_SetChoice(path); }
        catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException) { s_Choice = path; }
    }

    // The choice for a dialog that opens now (null: cancelled); the next dialog has none unless it is set again.
    internal static string Take()
    {
        string path;
        try { path = Comdlg32_TakeChoice(); }
        catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException) { path = s_Choice; s_Choice = null; }
        return string.IsNullOrEmpty(path) ? null : path;
    }
}
