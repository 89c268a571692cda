/*
 * Process-wide static storage for e-book data: file names, object data, image entries, a
 * book-to-face name map, a local image path, deployment flags and an object type.
 */
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Events;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using UnityEngine.Networking;

public class BookConstants
{
    public static List<string> fileFullNames = new List<string>();

    public static List<EBookObjData> eBookObjDataList = new List<EBookObjData>();

    public static List<string> eBookImageList = new List<string>();

    //书名/面名全名称
    public static Dictionary<string, List<string>> eBookDictionary = new Dictionary<string, List<string>>();
    //保存图片存储的本地路径
    public static string allFileFull;
    /// <summary>
    /// These statics persist for the app's lifetime, and nothing here resets them.
    /// </summary>
    public static bool isDeployedOfEBook = false;
    public static bool isDeployedOfEBookFlag = false;

    public static ObjectType eBookType;
}
