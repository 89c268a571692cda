using System.Runtime.InteropServices;

/// <summary>
/// Win32 open-file dialog for OpenMusicName (music upload). The chosen names are written into the
/// native buffer that dlg.file points at, so the struct can go by value.
/// </summary>
public class LocalDialog
{
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetOpenFileName([In, Out] OpenMusicName ofn);
}
