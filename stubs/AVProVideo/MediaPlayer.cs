// Stand-in for RenderHeads' AVPro Video (RenderHeads.Media.AVProVideo, not available here): only the members this
// project calls. The player keeps what it was asked to open; no video is decoded, so the duration is unknown (0)
// and an extracted frame is a blank texture.
using System;
using System.IO;
using UnityEngine;

namespace RenderHeads.Media.AVProVideo
{
    public enum MediaPathType
    {
        AbsolutePathOrURL,
        FullPathOrURL = AbsolutePathOrURL,
        RelativeToProjectFolder,
        RelativeToStreamingAssetsFolder,
        RelativeToDataFolder,
        RelativeToPersistentDataFolder,
    }

    public interface IMediaInfo
    {
        double GetDuration();
    }

    public class MediaPlayer : MonoBehaviour
    {
        public string m_VideoPath;
        public MediaPathType m_VideoLocation;

        public bool IsOpen { get; private set; }
        public bool IsPlaying { get; private set; }
        public string OpenedPath { get; private set; }

        class MediaInfo : IMediaInfo
        {
            public double GetDuration() => 0;
            public int GetVideoWidth() => 0;
            public int GetVideoHeight() => 0;
        }

        readonly MediaInfo info = new MediaInfo();
        public IMediaInfo Info => IsOpen ? info : null;

        public bool OpenMedia(MediaPathType pathType, string path, bool autoPlay = true)
        {
            m_VideoLocation = pathType;
            m_VideoPath = path;
            OpenedPath = Resolve(pathType, path);
            bool isUrl = Uri.TryCreate(OpenedPath, UriKind.Absolute, out var u) && !u.IsFile;
            IsOpen = !string.IsNullOrEmpty(OpenedPath) && (isUrl || File.Exists(OpenedPath));
            IsPlaying = IsOpen && autoPlay;
            if (!IsOpen) Debug.LogError("[AVProVideo] Failed to open media " + OpenedPath);
            return IsOpen;
        }

        static string Resolve(MediaPathType pathType, string path)
        {
            if (string.IsNullOrEmpty(path)) return path;
            switch (pathType)
            {
                case MediaPathType.RelativeToDataFolder: return Path.IsPathRooted(path) ? path : Path.Combine(Application.dataPath, path);
                case MediaPathType.RelativeToStreamingAssetsFolder: return Path.Combine(Application.streamingAssetsPath, path);
                case MediaPathType.RelativeToPersistentDataFolder: return Path.Combine(Application.persistentDataPath, path);
                case MediaPathType.RelativeToProjectFolder: return Path.GetFullPath(Path.Combine(Application.dataPath, "..", path));
                default: return path;
            }
        }

        // No decoder here: the frame comes back blank, in the texture given or in a new one.
        public Texture2D ExtractFrame(Texture2D target, double timeSeconds = -1.0, bool accurateSeek = true, int timeoutMs = 1000, int timeThresholdMs = 100)
        {
            if (!IsOpen) return target;
            return target != null ? target : new Texture2D(Math.Max(1, info.GetVideoWidth()), Math.Max(1, info.GetVideoHeight()));
        }
    }
}
