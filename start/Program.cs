// Stands in for the Unity player (not available here): it opens the start scene "Login" (its objects built by the scene
// builders, start/Scenes/), runs the player loop at about 60 frames a second in real time (EngineLoop.Tick, sleeping
// between frames) until Application.Quit or `quit`, and prints the Debug output. Nothing is drawn: the screen and the
// input are the text screen (TextScreen.cs), one command a line on stdin.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Player
    {
        const double FrameTime = 1.0 / 60;
        static readonly List<Action> afterFrame = new List<Action>();

        // Runs the action once the next frame has been played (a key released after the frame that saw it pressed).
        public static void AfterNextFrame(Action action) => afterFrame.Add(action);

        // One frame of the player loop, then the actions waiting for its end, under the loop's synchronization context as
        // the commands run (TextScreen.Run): what they throw is logged and the game plays on.
        public static void Frame(float deltaTime)
        {
            EngineLoop.Tick(deltaTime);
            var actions = afterFrame.ToArray();
            afterFrame.Clear();
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(EngineLoop.Context);
            try
            {
                foreach (var a in actions)
                    try { a(); } catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        static int Main()
        {
            // As the Unity player: what a thread the game started throws is logged and ends that thread, not the player.
            System.Runtime.ExceptionServices.ExceptionHandling.SetUnhandledExceptionHandler(e => { UnityEngine.Debug.LogException(e); return true; });
            SceneBuilders.Register();
            SceneManager.LoadScene("Login");

            // stdin is read on its own thread; each line is run between two frames. End of input quits, once the
            // commands before it (and their waits) have run.
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) lines.Add(line);
                lines.Add(null);
            }) { IsBackground = true }.Start();

            var clock = Stopwatch.StartNew();
            double last = 0, waitUntil = 0;
            while (Application.isPlaying)
            {
                if (clock.Elapsed.TotalSeconds >= waitUntil && lines.TryTake(out string command))
                {
                    if (command == null) Application.Quit();
                    else waitUntil = clock.Elapsed.TotalSeconds + TextScreen.Run(command);
                    if (!Application.isPlaying) break;
                }
                double now = clock.Elapsed.TotalSeconds;
                Frame((float)Math.Min(now - last, 0.1));
                last = now;
                double sleep = last + FrameTime - clock.Elapsed.TotalSeconds;
                if (sleep > 0) Thread.Sleep(TimeSpan.FromSeconds(sleep));
            }
            Console.Out.Flush();
            // Threads the game started (timers, sockets) end with the player.
            Environment.Exit(Application.ExitCode);
            return Application.ExitCode;
        }
    }
}
