// Stand-in for Unity's UnityEngine.Video (not available here): only the members this project calls.
// The player keeps its settings and play state; no video is decoded, so its size and length stay 0.
namespace UnityEngine.Video
{
    public enum VideoSource { VideoClip, Url }
    public enum VideoAspectRatio { NoScaling, FitVertically, FitHorizontally, FitInside, FitOutside, Stretch }
    public enum VideoRenderMode { CameraFarPlane, CameraNearPlane, RenderTexture, MaterialOverride, APIOnly }

    public class VideoClip : Object
    {
        public uint width { get; set; }
        public uint height { get; set; }
    }

    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler prepareCompleted;

        [System.NonSerialized] readonly System.Collections.Generic.Dictionary<ushort, bool> mutes = new System.Collections.Generic.Dictionary<ushort, bool>();
        public VideoSource source { get; set; }
        public string url { get; set; }
        public VideoClip clip { get; set; }
        public VideoAspectRatio aspectRatio { get; set; } = VideoAspectRatio.FitHorizontally;
        public VideoRenderMode renderMode { get; set; } = VideoRenderMode.MaterialOverride;
        public RenderTexture targetTexture { get; set; }
        public bool isLooping { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPrepared { get; private set; }
        public double time { get; set; }
        public long frame { get; set; } = -1;
        public uint width => source == VideoSource.VideoClip && clip != null ? clip.width : 0;
        public uint height => source == VideoSource.VideoClip && clip != null ? clip.height : 0;
        public Texture texture => renderMode == VideoRenderMode.RenderTexture ? targetTexture : null;

        // prepareCompleted comes on the next frame, as it does in Unity.
        public void Prepare()
        {
            if (isPrepared) return;
            isPrepared = true;
            EngineLoop.Post(() => prepareCompleted?.Invoke(this));
        }
        public void Play()
        {
            if (!isPrepared) Prepare();
            // No playback runs: time and frame keep their values while isPlaying is true, where
            // Unity advances them.
            isPlaying = true;
        }
        public void Pause() => isPlaying = false;
        public void Stop() { isPlaying = false; isPrepared = false; time = 0; frame = -1; }
        public void SetDirectAudioMute(ushort trackIndex, bool mute) => mutes[trackIndex] = mute;
        public bool GetDirectAudioMute(ushort trackIndex) => mutes.TryGetValue(trackIndex, out var m) && m;
    }
}
