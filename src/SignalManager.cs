using MarksAssets.RecorderWebGL;
using UnityEngine;

/// <summary>
/// WebGL 录音管理：push-to-talk on WebGL records the microphone in the browser (through
/// RecorderWebGL, as ToolMgr's recorder does) instead of with a local microphone device.
/// </summary>
public class SignalManager : MonoBehaviour
{
    public bool isRecording { get; private set; }

    /// <summary>
    /// Creates a microphone-only recorder and starts it once the browser has made it.
    /// </summary>
    public void StartRecorderFunc()
    {
        if (isRecording) return;
        isRecording = true;
        RecorderWebGL.CreateMediaRecorder(stat =>
        {
            Debugger.Log("SignalManager recorder: " + stat);
            if (isRecording)
            {
                RecorderWebGL.Start(() => Debugger.Log("SignalManager start recording"));
            }
        }, null, true, false);
    }

    public void EndRecorderFunc()
    {
        if (!isRecording) return;
        isRecording = false;
        RecorderWebGL.Stop(() => Debugger.Log("SignalManager stop recording"));
    }
}
