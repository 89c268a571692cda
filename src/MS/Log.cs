/*
 * Static log gate that drops every message while Open is false and otherwise passes it to Debugger
 * at once or, with queue set, into a shared queue that Update drains. Enqueuing and dequeuing
 * share a lock on the queue, which lets threads other than the one running Update add entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MS
{
    public class Log : SingletonMono<Log>
    {
        /// <summary>
        /// Set from LogCom's openLog in its Awake; while false, Info, Warn and Error return without
        /// writing or queuing.
        /// </summary>
        public static bool Open { get; set; }
        public static Queue<LogInfo> logQueue = new Queue<LogInfo>();

        /// <summary>
        /// Takes one entry at a time under the lock and writes it outside the lock, so writers wait
        /// only for the dequeue. Entries go back through Info, Warn or Error with queue false, so
        /// Open is checked again when they are drained.
        /// </summary>
        protected override void Update()
        {
            while (true)
            {
                LogInfo f;
                lock (logQueue)
                {
                    if (logQueue.Count == 0)
                        break;
                    f = logQueue.Dequeue();
                }
                if (f.Type == LogType.Log)
                {
                    Info(f.Condition);
                }
                else if (f.Type == LogType.Warning)
                {
                    Warn(f.Condition);
                }
                else if (f.Type == LogType.Error)
                {
                    Error(f.Condition);
                }
            }
        }

        public static void Info(string log, bool queue = false)
        {
            if (!Open)
                return;
            if (queue)
            {
                lock (logQueue) logQueue.Enqueue(new LogInfo(log, "", LogType.Log));
                return;
            }
            Debugger.Log(log);
        }

        public static void Warn(string log, bool queue = false)
        {
            if (!Open)
                return;
            if (queue)
            {
                lock (logQueue) logQueue.Enqueue(new LogInfo(log, "", LogType.Warning));
                return;
            }
            Debugger.LogWarning(log);
        }

        public static void Error(string log, bool queue = false)
        {
            if (!Open)
                return;
            if (queue)
            {
                lock (logQueue) logQueue.Enqueue(new LogInfo(log, "", LogType.Error));
                return;
            }
            Debugger.LogError(log);
        }
        public static void Clear()
        {
        }
    }
}
