/*
 * Provides a lazily created singleton MonoBehaviour that holds timers, plus a timer that counts
 * seconds on a background thread. TimerThread.Start captures the calling thread's
 * SynchronizationContext and posts every Unity call back to it. Every 30 ticks, if
 * LocalData.isMove is set, it passes "2" or "3" to ToolMgr.Ins.AddIntegralValue depending on the
 * local player's state; every 1800 ticks it passes "1 ".
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.WellaRo.Timer
{
    public class TimerMa : MonoBehaviour
    {
        static private TimerMa instance;
        List<TimerThread> timerList;
        /// <summary>
        /// AddComponent runs Awake before it returns, so instance and the list are set before the
        /// getter returns.
        /// </summary>
        static public TimerMa I
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject("TimerMa").AddComponent<TimerMa>();
                }
                return instance;
            }
        }
        private TimerMa() { }

        //一开始将自己的引用给instance,这句话保证单例只存在1个
        void Awake()
        {
            instance = this;
            timerList = new List<TimerThread>();
        }

        public void AddTimer(TimerThread t)
        {
            timerList.Add(t);
        }

        void Update()
        {
            for (int i = 0; i < timerList.Count; ++i)
            {
            }
        }
    }

    public class TimerThread
    {
        private System.Threading.Thread timerThread;
        private bool isRunning;

        private int interval;

        public float indexCount = 0;

        Transform player = null;

        // The main thread's context: the Unity calls of Run go back to it.
        private System.Threading.SynchronizationContext mainContext;

        public TimerThread(int interval)
        {
            this.interval = interval;
        }

        public void Start()
        {
            isRunning = true;
            // Current is null off Unity's main thread, and Run would then fail at its first Post,
            // so Start must be called from the main thread.
            mainContext = System.Threading.SynchronizationContext.Current;
            timerThread = new System.Threading.Thread(Run);
            timerThread.Start();
        }

        public void Stop()
        {
            isRunning = false;
        }

        private void  Run()
        {
            while (isRunning)
            {
                System.Threading.Thread.Sleep(1000);

                indexCount++;

                // Ticks come from one-second sleeps, so 30 ticks take at least 30 seconds; isMove
                // is read on this thread and cleared on the main thread inside the posted call.
                if (indexCount % 30 == 0 && LocalData.isMove)
                {
                    mainContext.Post(_ =>
                    {
                        player = PlayerRolesMaster.Ins.localPlayer;
                        ToolMgr.Ins.AddIntegralValue((player.GetComponent<MirrorPlayer>().currPlayerState == "Fly") ? "2" : "3");
                        LocalData.isMove = false;

                        if (player.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
                        {
                            Debugger.Log("TimerThread----------------------------------------- User is IsFlyMode ！");
                        }
                        if (player.GetComponent<MirrorPlayer>().currPlayerState == "Run")
                        {
                            Debugger.Log("TimerThread----------------------------------------- User is Is走路Mode ！");
                        }
                    }, null);
                }
                // At tick 1800 both this check and the 30-tick check can fire, since 1800 is a
                // multiple of 30.
                if (indexCount % 1800 == 0)
                {
                    mainContext.Post(_ => ToolMgr.Ins.AddIntegralValue("1 "), null);
                }


            }
        }
    }
}
