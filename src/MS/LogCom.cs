/*
 * On-screen debug overlay: it subscribes to Unity's log messages, keeps the latest ones in a
 * bounded queue and draws them, the FPS text and the screen size through OnGUI. Awake also copies
 * openLog into Log.Open, which gates the static Log methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MS
{
    public class LogCom : SingletonMono<LogCom>
    {

        public bool isOpen = true;
        public bool openLog = true;

        private GUIStyle style = new GUIStyle();
        private Queue<LogInfo> logQueue = new Queue<LogInfo>();
        public bool showLog;
        private Texture2D background;

        protected override void Awake()
        {
            base.Awake();
            Log.Open = openLog;

            // Destroy is deferred to the end of the frame, so the rest of Awake still runs and
            // subscribes; OnDestroy then removes the subscription. Only this component is
            // destroyed, and Log.Open has already been set.
            if (!isOpen)
            {
                Destroy(this);
            }
            style.fontSize = 18;
            Application.logMessageReceived += LogCallback;
        }

        protected override void Start()
        {
            base.Start();
            // A 1x1 white texture that OnGUI stretches into the box behind the FPS and screen
            // lines.
            background = new Texture2D(1, 1);
            background.SetPixel(0, 0, Color.white);  //设置背景填充值
            background.Apply();

        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Application.logMessageReceived -= LogCallback;
            style = null;
            logQueue = null;
        }


        private void OnGUI()
        {
            if (!isOpen)
                return;
            GUILayout.Label("");
            GUI.DrawTexture(new Rect(0, 20, 150, 68), background);
            FPSCom fps = FPSCom.Ins;
            if (fps)
            {
                style.normal.textColor = fps.FPSColor;
                GUILayout.Label(fps.FPSString, style);
            }
            style.normal.textColor = Color.red;
            GUILayout.Label("Screen=" + Screen.width + "/" + Screen.height, style);

            // The FPS and screen-size lines are drawn even when showLog is false; only the message
            // list depends on it.
            if (!showLog)
                return;
            GUILayout.Label("");
            // Only each message's text is drawn, coloured by its type; stack traces are stored but
            // not shown.
            foreach (LogInfo info in logQueue)
            {
                style.normal.textColor = info.TypeColor;
                GUILayout.Label(info.Condition, style);
            }
        }

        private void LogCallback(string condition, string stackTrace, LogType type)
        {
            logQueue.Enqueue(new LogInfo(condition, stackTrace, type));
            // Keeps at most Screen.height / 30 entries by dropping the oldest for each new one: at
            // a height of 1080 the queue holds 36 messages.
            if (logQueue.Count > Screen.height / 30)
                logQueue.Dequeue();
        }
    }

    public class LogInfo
    {
        public string Condition { get; set; }
        public string StackTrace { get; set; }
        public LogType Type { get; set; }
        /// <summary>
        /// Log is white, Warning yellow, and every other type, including Error, Assert and
        /// Exception, red.
        /// </summary>
        public Color TypeColor
        {
            get
            {
                if (Type == LogType.Log)
                    return Color.white;
                if (Type == LogType.Warning)
                    return Color.yellow;
                return Color.red;
            }
        }

        public LogInfo(string condition, string stackTrace, LogType type)
        {
            Condition = condition;
            StackTrace = stackTrace;
            Type = type;
        }
    }

}
