/*
 * Copies every Unity log message into a UTF-8 text file. One lock makes reinitialising the writer
 * and writing a message exclusive, so a message is never written to a writer that is being
 * replaced.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// 日志文件：InitWriter 之后，每条 Unity 日志都写入 persistentDataPath/Log/&lt;fileName&gt;.txt。
/// Errors and exceptions carry their stack trace.
/// </summary>
public class LoggerUnity
{
    public static readonly LoggerUnity instance = new LoggerUnity();

    private readonly object writeLock = new object();
    private StreamWriter writer;

    public string logFilePath { get; private set; }

    public void InitWriter(string fileName)
    {
        lock (writeLock)
        {
            // A second call closes the old file and opens the new one. The handler is subscribed
            // only on the first call, so each message is written once.
            if (writer != null)
            {
                writer.Dispose();
                writer = null;
            }
            else
            {
                Application.logMessageReceived += OnLogMessage;
            }

            string dir = Path.Combine(Application.persistentDataPath, "Log");
            Directory.CreateDirectory(dir);
            logFilePath = Path.Combine(dir, fileName + ".txt");
            // Append mode keeps lines from earlier runs, and AutoFlush sends each line to the file
            // without an explicit flush.
            writer = new StreamWriter(logFilePath, true, Encoding.UTF8) { AutoFlush = true };
        }
    }

    private void OnLogMessage(string condition, string stackTrace, LogType type)
    {
        lock (writeLock)
        {
            // Messages logged before InitWriter is first called are dropped.
            if (writer == null)
                return;
            writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + type + ": " + condition);
            if ((type == LogType.Error || type == LogType.Exception || type == LogType.Assert) && !string.IsNullOrEmpty(stackTrace))
            {
                writer.WriteLine(stackTrace);
            }
        }
    }
}
