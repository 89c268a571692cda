using System.Runtime.InteropServices;

/// <summary>
/// Win32 open-file dialog for OpenMusicName (music upload). The dialog takes a pointer to the
/// struct and writes into it, so the struct goes by reference, as WindowDll's class does.
/// </summary>
public class LocalDialog
{
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetOpenFileName(ref OpenMusicName ofn);
}
