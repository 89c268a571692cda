/*
 * Opens native pick dialogs through Crosstales.FB.FileBrowser and shows paths in the system file
 * manager. Each non-empty returned path has its backslashes turned into forward slashes, so
 * callers get '/' separators. Null and empty results pass through unchanged, so callers must check
 * for both. The two Show methods pass paths straight to the library, except that a folder path
 * gets a trailing '/' first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Elvinix_FileBrowserManager 
{
    /// <summary>
    /// 弹出文件选择窗口，选择一个文件
    /// </summary>
    /// <param name="title">窗口标题</param>
    /// <param name="extension">文件选项的过滤器</param>
    /// <returns>选中文件的绝对路径，如果取消返回空</returns>
    public static string SelectSingleFile(string title, string[] extension)
    {
        string resultPath = null;
        resultPath = Crosstales.FB.FileBrowser.Instance.OpenSingleFile(title, "", "", extension);
        // Only a non-empty path is normalised, so "C:\img\a.png" becomes "C:/img/a.png"; null and
        // "" are returned as they came.
        if(resultPath != null && resultPath != "")
        {
            resultPath = resultPath.Replace("\\", "/");
        }
        return resultPath;
    }

    /// <summary>
    /// 弹出文件选择窗口，选择文件（可多选）
    /// </summary>
    /// <param name="title">窗口标题</param>
    /// <param name="extension">文件选项的过滤器</param>
    /// <returns>选中文件的绝对路径集合，如果取消返回集合长度为0</returns>
    public static string[] SelectFiles(string title, string[] extension)
    {
        string[] resultTextPaths = null;
        resultTextPaths = Crosstales.FB.FileBrowser.Instance.OpenFiles(title, "", "", extension);
        // Each element is checked on its own. Null or empty entries stay in the array untouched,
        // while the others are rewritten in place in the array the library returned.
        if (resultTextPaths != null && resultTextPaths.Length > 0)
        {
            for (int i = 0; i < resultTextPaths.Length; i++)
            {
                if (resultTextPaths[i] != null && resultTextPaths[i] != "")
                {
                    resultTextPaths[i] = resultTextPaths[i].Replace("\\", "/");
                }
            }
        }
        return resultTextPaths;
    }


    /// <summary>
    /// 弹出文件选择窗口，选择一个文件夹
    /// </summary>
    /// <param name="title">窗口标题</param>
    ///<param name=“defaultDirectory”>窗口默认打开文件夹路径</param>
    /// <returns>选中文件的绝对路径，如果取消返回空</returns>
    public static string SelectSingleFolder(string title, string defaultDirectory = "")
    {
        string resultPath = null;
        if(defaultDirectory == "")
        {
            resultPath = Crosstales.FB.FileBrowser.Instance.OpenSingleFolder(title, "");
        }
        else
        {
            resultPath = Crosstales.FB.FileBrowser.Instance.OpenSingleFolder(title, defaultDirectory);
        }
        
        if (resultPath != null && resultPath != "")
        {
            resultPath = resultPath.Replace("\\", "/");
            // After normalising, one trailing '/' is dropped so folder paths come back without a
            // closing separator: "D:\Data\" becomes "D:/Data", and a drive root "D:\" becomes
            // "D:".
            if (resultPath.Last() == '/')
            {
                resultPath = resultPath.Remove(resultPath.Length - 1);
            }
        }
        return resultPath;
    }


    /// <summary>
    /// 在计算机资源管理器中打开文件所在文件夹
    /// </summary>
    /// <param name="path">文件夹路径</param>
    public static void ShowSingleFolder(string path)
    {
        // Last() throws on an empty string, so path must be non-empty. A missing trailing '/' is
        // appended before the folder is shown, so "D:/Data" is passed on as "D:/Data/".
        if (path.Last() != '/')
        {
            path += "/";
        }
        Crosstales.FB.FileBrowser.ShowFolder(path);
    }

    /// <summary>
    /// 在计算机资源管理器中打开选中的文件，可以直接操作
    /// </summary>
    /// <param name="path">选中的文件的全路径</param>
    public static void ShowSingleFile(string path)
    {
        // The path is passed on as given, with no separator normalisation here.
        Crosstales.FB.FileBrowser.ShowFile(path);
    }
}
