/*
 * Static helpers for enum names, random positions, colors and chance checks, recursive child
 * listing, component creation, conversion between seconds counts and DateTime, and JSON files. The
 * file helpers pair up: ToPath builds a path and ensures its folder exists, SaveFile writes an
 * object as UTF-8 JSON, and LoadFile reads it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace MS
{
    public class Tool
    {
        // 枚举转list name
        public static List<string> EnumToNameList<T>() where T : Enum
        {
            List<string> list = new List<string>();

            // Names come out in the order Enum.GetValues returns them, which is sorted by
            // underlying value.
            foreach (T sAction in Enum.GetValues(typeof(T)))
            {
                list.Add(sAction.ToString());
            }

            return list;
        }

        //范围计算
        public static Vector3 GetRandomPos(Vector3 pos, float range)
        {
            // Each axis is offset independently within [-range, range], so points fill a cube
            // around pos; with range 2, every axis can be up to 2 off.
            var x = Random.Range(-range, range);
            var y = Random.Range(-range, range);
            var z = Random.Range(-range, range);
            return pos + new Vector3(x, y, z);
        }
        
        /// <summary>
        /// 获取随机颜色
        /// </summary>
        /// <param name="a">透明度</param>
        public static Color GetRandomColor(float a = 1f)
        {
            var r = Random.Range(0f, 1f);
            var g = Random.Range(0f, 1f);
            var b = Random.Range(0f, 1f);
            return new Color(r, g, b, a);
        }

        /// <summary>
        /// 概率计算
        /// </summary>
        public static bool Prob(float prob)
        {
            // Exact 0 and 1 are settled without drawing. Otherwise, for 0.3, a draw in [0, 1]
            // below 0.3 returns true, roughly three times in ten.
            if (prob == 1)
                return true;
            if (prob == 0)
                return false;
            var pal = Random.Range(0f, 1f);
            return pal < prob;
        }

        /// <summary>
        /// 获取物体所有子物体
        /// </summary>
        public static void GetAllChild(GameObject parent, ref List<GameObject> list)
        {
            // Depth-first, each child before its own children, appended to the existing list
            // without clearing it and without the parent. A parent with A (holding A1) and B
            // yields A, A1, B.
            var childCount = parent.transform.childCount;
            for (var i = 0; i < childCount; i++)
            {
                var go = parent.transform.GetChild(i).gameObject;
                list.Add(go);
                GetAllChild(go, ref list);
            }
        }

        public static T NewObjectAddCom<T>(string name, Transform root = null) where T : MonoBehaviour
        {
            GameObject go = new GameObject(name);
            var com = go.AddComponent<T>();
            if (root != null)
                ToolThis.SetParentReset(go.transform, root);

            return com;
        }

        public static T CreateObjGetCom<T>(string name, Transform root = null) where T : MonoBehaviour
        {
            try
            {
                // Returns T from AssetMgr.Ins.assetObj; any exception is logged with the given
                // name and null is returned.
                return AssetMgr.Ins.assetObj.GetComponent<T>();
            }
            catch (Exception e)
            {
                Log.Error($"CreateObjGetCom exception[{name}] = {e}");
                return null;
            }
        }

        public static int GetTimeStamp(DateTime dt)
        {
            // Counts seconds from the Unix epoch shifted by eight hours, rounded by
            // Convert.ToInt32, which throws when the result exceeds the int range.
            DateTime startTime = new DateTime(1970, 1, 1, 8, 0, 0);
            return Convert.ToInt32((dt - startTime).TotalSeconds);
        }

        public static DateTime GetDateTime(int timeStamp)
        {
            DateTime startTime =
                TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // A tick is 100 ns, so seconds times 10,000,000 gives ticks: 60 becomes 600,000,000,
            // one minute. The long operand keeps the product from overflowing int.
            long lTime = timeStamp * ((long) 10000000);
            TimeSpan toNow = new TimeSpan(lTime);
            return startTime.Add(toNow);
        }

        public static DateTime GetDateTime(string timeStamp)
        {
            DateTime startTime =
                TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            // Appending seven zeros multiplies the digits by 10,000,000 to get ticks, e.g. "60"
            // becomes 600000000; long.Parse throws on text that is not an integer.
            long lTime = long.Parse(timeStamp + "0000000");
            TimeSpan toNow = new TimeSpan(lTime);
            startTime.Add(toNow);
            return startTime.Add(toNow);
        }

        // 返回可用名字
        public static string ToPath(string path, string name)
        {
            string directory = Application.streamingAssetsPath + "/" + path;
            
            try
            {
                // Folder creation failures are only logged; the path is returned either way.
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }
            }
            catch (Exception e)
            {
                Debugger.LogError($"Tool.ToPath Directory.CreateDirectory Error = {e}");
            }

            return directory + "/" + name;
        }

        public static void SaveFile<T>(T t, string path)
        {
            if (path == string.Empty)
            {
                throw new Exception("保存数据文件路径为空！");
            }

            // FileMode.Create replaces an existing file's contents.
            FileStream fs = new FileStream(path, FileMode.Create);
            string data = CommonUtil.SerializeJson(t);
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            fs.Write(bytes, 0, bytes.Length);
            fs.Close();
        }

        public static T LoadFile<T>(string path) where T : class, new()
        {
            if (path == string.Empty)
            {
                throw new Exception("读取数据文件路径为空！");
            }

            if (!File.Exists(path))
            {
                // A missing file yields a fresh default instance rather than null.
                return new T();
            }


            FileStream fs = new FileStream(path, FileMode.Open);
            byte[] bytes = new byte[fs.Length];
            fs.Read(bytes, 0, bytes.Length);
            fs.Close();
            return CommonUtil.DeSerializeJson<T>(Encoding.UTF8.GetString(bytes));
        }
    }
}
