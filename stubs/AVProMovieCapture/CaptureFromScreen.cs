// Stand-in for RenderHeads' AVPro Movie Capture (RenderHeads.Media.AVProMovieCapture, not available here): only the
// members this project calls. It keeps its settings and capturing state; no screen is captured, so no file is
// written and LastFilePath stays empty.
using UnityEngine;

namespace RenderHeads.Media.AVProMovieCapture
{
    public class CaptureFromScreen : MonoBehaviour
    {
        public static CaptureFromScreen Ins;

        public string OutputFolderPath { get; set; }
        public string FilenameExtension { get; set; } = "mp4";
        public string LastFilePath { get; private set; }
        public bool IsCapturing { get; private set; }

        void Awake() { Ins = this; }

        public bool StartCapture()
        {
            IsCapturing = true;
            return true;
        }

        public void StopCapture()
        {
            IsCapturing = false;
        }
    }
}
