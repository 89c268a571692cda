/*
 * Captures Unity log messages into one in-memory string shown in a UI Text. InitLog subscribes to
 * Application.logMessageReceived and asks LoggerUnity to open a file named from the given id and
 * the current time. Each message is timestamped and appended by OnLogCallBack, and Update copies
 * the whole text into the label every frame.
 */
using UnityEngine.UI;

using System;
using System.Diagnostics;

using UnityEngine;


public class StartLoggerUnity : MonoBehaviour
{
    public Text logText;
    string m_txt = null;
    public float m_duration = 2f;
    float timeNote;
    float timeNote2;
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened instance.
    /// </summary>
    public static StartLoggerUnity instance;
    void Awake()
    {
        instance = this;
    }
    public void InitLog(string _id)
    {
        // Each call adds another subscription, so calling InitLog twice records every message
        // twice.
        Application.logMessageReceived += OnLogCallBack;
        timeNote = Time.time;
        string fileName = System.DateTime.Now.Month.ToString() + "月" + System.DateTime.Now.Day.ToString() + "日-" + System.DateTime.Now.Hour.ToString() + "时" + System.DateTime.Now.Minute.ToString() + "分";
        // Year, month, day, hour and minute are appended without padding or separators.
        fileName = "log_"+_id+" _ "+System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString() + System.DateTime.Now.Day.ToString() + "_" + System.DateTime.Now.Hour.ToString() + System.DateTime.Now.Minute.ToString();
        LoggerUnity.instance.InitWriter(fileName);
    }


    private void OnLogCallBack(string condition, string stackTrace, LogType type)
    {
        string str = string.Empty;
        // All five standard log types are formatted; when Unity gives no stack trace, the current
        // call stack is used instead.
        switch (type)
        {
            case LogType.Log:
            case LogType.Warning:
            case LogType.Error:
            case LogType.Assert:
            case LogType.Exception:
                if (string.IsNullOrEmpty(stackTrace))
                {
                    str = string.Format("{0}：{1}\n{2}", type, condition, System.Environment.StackTrace);
                }
                else
                {
                    str = string.Format("{0}：{1}\n{2}", type, condition, stackTrace);
                }
                break;
        }
        str = System.DateTime.Now.ToString() + " " + str;
        str = str + "\n";

        // Every message is appended to the single accumulated string that Update displays.
        m_txt = m_txt + str;
    }

 

    private void Update()
    {
        if (logText != null)
        {
            // The full text is reassigned every frame, not just the new part.
            logText.text = m_txt;
        }  
        // timeNote restarts every m_duration seconds and timeNote2 every 2.1 times that, so a
        // duration of 2 gives 2 s and 4.2 s.
        if (Time.time - timeNote >= m_duration)
        {
            timeNote = Time.time;
        }
        if (Time.time - timeNote2 >= m_duration * 2.1f)
        {
            timeNote2 = Time.time;
        }
    }

}
