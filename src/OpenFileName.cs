using System;
using System.Runtime.InteropServices;

/// <summary>
/// Win32 OPENFILENAME for WindowDll's open/save dialogs. A class, so the dialog writes the chosen
/// path back into the caller's object; file is a string buffer of maxFile characters.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenFileName
{
    public int structSize = 0;//结构大小　
    public IntPtr dlgOwner = IntPtr.Zero;//父窗口句柄　
    public IntPtr instance = IntPtr.Zero;
    public String filter = null;//筛选器信息字符串　
    public String customFilter = null;//自定义过滤字符串　
    public int maxCustFilter = 0;//自定义过滤字符串大小　
    public int filterIndex = 0;//默认筛选索引　
    public String file = null;//返回的文件名　
    public int maxFile = 0;//文件名缓冲区大小　
    public String fileTitle = null;//返回的文件标题　
    public int maxFileTitle = 0;//文件标题缓冲区大小　
    public String initialDir = null;//初始化目录　
    public String title = null;//对话框标题　
    public int flags = 0;//选项旗帜　
    public short fileOffset = 0;//文件名在路径中的索引　
    public short fileExtension = 0;//扩展名在路径中的索引　
    public String defExt = null;//默认的扩展名　
    public IntPtr custData = IntPtr.Zero;//传给钩子程序的数据　
    public IntPtr hook = IntPtr.Zero;//钩子程序的指针　
    public String templateName = null;//资源名称　
}

/// <summary>
/// The same layout for multi-select image pickers: file is a native buffer (Marshal.StringToBSTR)
/// that receives the null-separated list of chosen paths.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenImageFileName
{
    public int structSize = 0;//结构大小　
    public IntPtr dlgOwner = IntPtr.Zero;//父窗口句柄　
    public IntPtr instance = IntPtr.Zero;
    public String filter = null;//筛选器信息字符串　
    public String customFilter = null;//自定义过滤字符串　
    public int maxCustFilter = 0;//自定义过滤字符串大小　
    public int filterIndex = 0;//默认筛选索引　
    public IntPtr file = IntPtr.Zero;//返回的文件名缓冲区　
    public int maxFile = 0;//缓冲区大小（字符数）　
    public String fileTitle = null;//返回的文件标题　
    public int maxFileTitle = 0;//文件标题缓冲区大小　
    public String initialDir = null;//初始化目录　
    public String title = null;//对话框标题　
    public int flags = 0;//选项旗帜　
    public short fileOffset = 0;//文件名在路径中的索引　
    public short fileExtension = 0;//扩展名在路径中的索引　
    public String defExt = null;//默认的扩展名　
    public IntPtr custData = IntPtr.Zero;//传给钩子程序的数据　
    public IntPtr hook = IntPtr.Zero;//钩子程序的指针　
    public String templateName = null;//资源名称　
}
