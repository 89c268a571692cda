/*
 * Binds the Windows common dialog library's standard open and save file dialogs through P/Invoke,
 * with wrappers that just forward to them.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using YooAsset;

public class WindowDll
{
    /// <summary>
    /// True when the user confirms a file, false on cancel or error; [In, Out] copies the filled
    /// fields back into ofn.
    /// </summary>
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetOpenFileName([In, Out] OpenFileName ofn);

    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetSaveFileName([In, Out] OpenFileName ofn);


    public static bool GetOpenFileName1([In, Out] OpenFileName ofn)
    {
        return GetOpenFileName(ofn);
    }
    public static bool GetSaveFileName1([In, Out] OpenFileName ofn)
    {
        return GetSaveFileName(ofn);
    }

}

public class WindowDllS
{
    [DllImport("Comdlg32.dll", SetLastError = true, ThrowOnUnmappableChar = true, CharSet = CharSet.Auto)]
    public static extern bool GetOpenFileName([In, Out] OpenImageFileName ofn);

    public static bool GetOpenFileName1([In, Out] OpenImageFileName ofn)
    {
        return GetOpenFileName(ofn);
    }
}
