// Stand-in for MarksAssets' Recorder WebGL (MarksAssets.RecorderWebGL, not available here): only the members this
// project calls. It records through a browser's MediaRecorder, which does not exist here: creating the recorder
// reports a failure, the other calls keep the recording state and answer their callbacks, and nothing is saved.
using System;
using UnityEngine;

namespace MarksAssets.RecorderWebGL
{
    public static class RecorderWebGL
    {
        public enum status { Success, Failure }

        public static bool IsRecording { get; private set; }
        public static bool IsPaused { get; private set; }

        public static void CreateMediaRecorder(Action<status> callback, string mimeType = null, bool microphone = true, bool ingameAudio = true)
        {
            callback?.Invoke(status.Failure);
        }

        public static void Start(Action callback)
        {
            IsRecording = true;
            IsPaused = false;
            callback?.Invoke();
        }

        public static void Stop(Action callback)
        {
            IsRecording = false;
            IsPaused = false;
            callback?.Invoke();
        }

        public static void Pause(Action callback)
        {
            if (IsRecording) IsPaused = true;
            callback?.Invoke();
        }

        public static void Resume(Action callback)
        {
            IsPaused = false;
            callback?.Invoke();
        }

        public static void Save()
        {
            Debug.Log("RecorderWebGL: no browser recording to save");
        }
    }
}
