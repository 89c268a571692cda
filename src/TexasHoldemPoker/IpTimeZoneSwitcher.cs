/*
 * Works out a TimeZoneInfo for the player's location from their public IP and exposes it through
 * the static instance's _tz field. Start first applies the IANA id cached in PlayerPrefs under
 * "IpTZ", then starts a coroutine that queries an IP lookup web service. A successful lookup with
 * a resolvable zone replaces both _tz and the cache. A failed request or an unknown zone falls
 * back to the machine's local zone.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 按出口IP自动修正时区
    /// 缓存上次结果保证无网也能用
    /// </summary>
    public class IpTimeZoneSwitcher : MonoBehaviour
    {
        #region 基础参数
        public static IpTimeZoneSwitcher instance;
        void Awake()
        {
            instance = this;
        }
        public TimeZoneInfo _tz;
        #endregion

        #region 启动入口：先读缓存→再拉网络
        void Start()
        {
            // 1) 读缓存，保证无网能用
            string cacheIanaTz = PlayerPrefs.GetString("IpTZ", "");
            TimeZoneInfo tempTZ;
            // A cached id the system cannot resolve is ignored, leaving _tz null until the request
            // finishes.
            if (!string.IsNullOrEmpty(cacheIanaTz) && TryGetTZ(cacheIanaTz, out tempTZ))
            {
                _tz = tempTZ;
                LogNow();
            }
            // 2) 再拉网络校准
            StartCoroutine(LoadFromIp());
        }
        #endregion

        #region IP时区换算＋拉取
        System.Collections.IEnumerator LoadFromIp()
        {
            // The using block disposes the request when the coroutine leaves it, after the
            // response has been read.
            using (UnityWebRequest www = UnityWebRequest.Get("http://ip-api.com/json/"))
            {
                yield return www.SendWebRequest();
                if (www.result == UnityWebRequest.Result.Success)
                {
                    var resp = JsonUtility.FromJson<IpApiResp>(www.downloadHandler.text);
                    TimeZoneInfo tempTZ;
                    if (resp.status == "success" && TryGetTZ(resp.timezone, out tempTZ))
                    {
                        _tz = tempTZ;
                        PlayerPrefs.SetString("IpTZ", resp.timezone);
                        Debug.Log("IP 时区=" + resp.timezone);
                    }
                    else
                    {
                        // A failed lookup switches to the local zone but keeps the cached id, so
                        // the next launch starts from the cached zone again.
                        _tz = TimeZoneInfo.Local; // 回退到本机
                    }
                }
                else
                {
                    _tz = TimeZoneInfo.Local; // 请求失败→本机时间
                }
            }
            LogNow();
        }
        // ---------------------- 封装：TryGetTimeZoneByIana ----------------------
        bool TryGetTZ(string iana, out TimeZoneInfo tz)
        {
            // FindSystemTimeZoneById throws for an id the system does not know. Any exception
            // becomes false with tz set to null.
            try
            {
                tz = TimeZoneInfo.FindSystemTimeZoneById(iana);
                return true;
            }
            catch
            {
                tz = null;
                return false;
            }
        }
        #endregion

        #region 调试
        // 调试输出
        void LogNow()
        {
            // Falls back to DateTime.Now while no zone is set.
            DateTime now = _tz != null
                           ? TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, _tz)
                           : DateTime.Now;
            Debug.Log($"IP 所在地时间：{now:yyyy-MM-dd HH:mm:ss}");
        }
        #endregion

        #region 数据结构
        /// <summary>
        /// JsonUtility fills these public fields by matching their names in the JSON. utc_offset is
        /// parsed but not read here.
        /// </summary>
        [Serializable]
        class IpApiResp
        {
            public string status;
            public string timezone;  // IANA格式
            public string utc_offset;// +08:00格式
        }
        #endregion
    }
}
