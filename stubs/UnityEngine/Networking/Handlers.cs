// Stand-in for Unity's UnityEngine.Networking download/upload/certificate handlers (not available here): only the members this project calls.
// Bytes arrive on the request's worker thread (Begin/Receive/End); turning them into a Texture2D, AudioClip (WAV, or MPEG
// audio decoded by the NLayer package) or AssetBundle happens on the player loop (ProcessContent) just before the request reports done.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        MemoryStream buffer;
        byte[] bytes;

        public bool isDone { get; private set; }
        public string error { get; protected set; }
        public byte[] data => GetData();
        public string text => GetText();

        protected virtual byte[] GetData() => bytes;
        protected virtual string GetText()
        {
            var d = GetData();
            return d == null ? null : Encoding.UTF8.GetString(d);
        }

        internal virtual void Begin() { buffer = new MemoryStream(); bytes = null; isDone = false; }
        internal virtual void Receive(byte[] chunk, int count) => buffer?.Write(chunk, 0, count);
        internal virtual void End(bool ok, bool aborted)
        {
            bytes = buffer?.ToArray() ?? Array.Empty<byte>();
            buffer = null;
            isDone = true;
        }
        internal virtual bool ProcessContent(UnityWebRequest request) => true;

        public virtual void Dispose() { }

        internal static T Handler<T>(UnityWebRequest www) where T : DownloadHandler
        {
            if (www == null) throw new ArgumentNullException(nameof(www));
            if (www.downloadHandler is T handler) return handler;
            throw new InvalidOperationException("Cannot get content from an unsupported DownloadHandler");
        }

        internal static string NameFromUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return "";
            string path = url;
            int cut = path.IndexOfAny(new[] { '?', '#' });
            if (cut >= 0) path = path.Substring(0, cut);
            return Path.GetFileNameWithoutExtension(path.TrimEnd('/'));
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        readonly bool append;
        FileStream stream;

        public bool removeFileOnAbort { get; set; }

        public DownloadHandlerFile(string path) : this(path, false) { }
        public DownloadHandlerFile(string path, bool append)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentException("Path cannot be null or empty", nameof(path));
            this.path = path;
            this.append = append;
        }

        /// <summary>
        /// Reading data or text gives null in this stub, unlike Unity, whose DownloadHandlerFile
        /// throws NotSupportedException because the bytes go only to the file.
        /// </summary>
        protected override byte[] GetData() => null;
        protected override string GetText() => null;

        internal override void Begin()
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            stream = new FileStream(path, append ? FileMode.Append : FileMode.Create, FileAccess.Write);
        }
        internal override void Receive(byte[] chunk, int count) => stream?.Write(chunk, 0, count);
        internal override void End(bool ok, bool aborted)
        {
            stream?.Dispose();
            stream = null;
            if (aborted && removeFileOnAbort && File.Exists(path)) File.Delete(path);
            base.End(ok, aborted);
        }

        public override void Dispose() { stream?.Dispose(); stream = null; }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>
        /// The readable flag is kept but never read, so every texture stays readable in this stub,
        /// unlike Unity, which drops the CPU-side copy of a texture requested as non-readable.
        /// </summary>
        readonly bool readable = true;
        Texture2D content;

        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { this.readable = readable; }

        public Texture2D texture => content;

        internal override bool ProcessContent(UnityWebRequest request)
        {
            var tex = new Texture2D(2, 2);
            if (!tex.LoadImage(data ?? Array.Empty<byte>()))
            {
                error = "Failed to decode image data";
                return false;
            }
            tex.name = NameFromUrl(request.url);
            content = tex;
            return true;
        }

        public static Texture2D GetContent(UnityWebRequest www) => Handler<DownloadHandlerTexture>(www).texture;
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly string url;
        readonly AudioType audioType;
        AudioClip clip;

        public DownloadHandlerAudioClip(string url, AudioType audioType) { this.url = url; this.audioType = audioType; }

        public bool streamAudio { get; set; }
        public AudioClip audioClip => clip;

        internal override bool ProcessContent(UnityWebRequest request)
        {
            byte[] bytes = data ?? Array.Empty<byte>();
            if (audioType == AudioType.MPEG && ReadMpeg(bytes, out float[] samples, out int channels, out int frequency))
            {
                clip = AudioClip.Create(NameFromUrl(url ?? request.url), samples.Length / channels, channels, frequency, streamAudio);
                clip.SetData(samples, 0);
                return true;
            }
            return ProcessWav(request, bytes);
        }

        // MPEG audio (MP3) decoded by NLayer into interleaved samples; false when no frame decodes.
        static bool ReadMpeg(byte[] bytes, out float[] samples, out int channels, out int frequency)
        {
            samples = null; channels = 1; frequency = 44100;
            try
            {
                using (var mpeg = new NLayer.MpegFile(new MemoryStream(bytes)))
                {
                    (channels, frequency) = (Math.Max(1, mpeg.Channels), mpeg.SampleRate);
                    var all = new System.Collections.Generic.List<float>();
                    var buffer = new float[16384];
                    for (int read; (read = mpeg.ReadSamples(buffer, 0, buffer.Length)) > 0;)
                        all.AddRange(new ArraySegment<float>(buffer, 0, read));
                    samples = all.ToArray();
                }
            }
            catch (Exception) { return false; }
            return samples.Length >= channels;
        }

        bool ProcessWav(UnityWebRequest request, byte[] bytes)
        {
            ReadWav(bytes, out int channels, out int frequency, out int bits, out int start, out int length);
            int frame = Math.Max(1, channels * Math.Max(1, bits / 8));
            int samples = Math.Max(1, length / frame);
            clip = AudioClip.Create(NameFromUrl(url ?? request.url), samples, channels, frequency, streamAudio);
            // Only 16-bit data gets samples in this stub; an 8- or 24-bit WAV leaves a silent clip
            // of the computed length, unlike Unity, which decodes those depths.
            if (bits == 16 && length > 0)
            {
                var pcm = new float[length / 2];
                for (int i = 0; i < pcm.Length; i++) pcm[i] = BitConverter.ToInt16(bytes, start + i * 2) / 32768f;
                clip.SetData(pcm, 0);
            }
            return true;
        }

        // PCM WAV gives the clip's real length and samples; other formats are kept with their sizes unknown.
        static void ReadWav(byte[] b, out int channels, out int frequency, out int bits, out int start, out int length)
        {
            channels = 1; frequency = 44100; bits = 0; start = 0; length = 0;
            if (b.Length < 12 || Encoding.ASCII.GetString(b, 0, 4) != "RIFF" || Encoding.ASCII.GetString(b, 8, 4) != "WAVE") return;
            for (int pos = 12; pos + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, pos, 4);
                int size = BitConverter.ToInt32(b, pos + 4);
                if (size < 0) return;
                if (id == "fmt " && pos + 24 <= b.Length)
                {
                    channels = Math.Max(1, (int)BitConverter.ToInt16(b, pos + 10));
                    frequency = Math.Max(1, BitConverter.ToInt32(b, pos + 12));
                    bits = BitConverter.ToInt16(b, pos + 22);
                }
                else if (id == "data")
                {
                    start = pos + 8;
                    length = Math.Min(size, b.Length - start) & ~1;
                    return;
                }
                pos += 8 + size + (size & 1);
            }
        }

        public static AudioClip GetContent(UnityWebRequest www) => Handler<DownloadHandlerAudioClip>(www).audioClip;
    }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        AssetBundle bundle;

        /// <summary>
        /// Both url and crc are ignored, so no CRC check happens in this stub, unlike Unity, which
        /// fails the load when a nonzero crc does not match the bundle.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { }

        public AssetBundle assetBundle => bundle;

        internal override bool ProcessContent(UnityWebRequest request)
        {
            bundle = AssetBundle.LoadFromMemory(data ?? Array.Empty<byte>());
            if (bundle != null) return true;
            error = "Failed to decompress data for the AssetBundle";
            return false;
        }

        public static AssetBundle GetContent(UnityWebRequest www) => Handler<DownloadHandlerAssetBundle>(www).assetBundle;
    }

    public class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data ?? Array.Empty<byte>(); }
    }

    public class CertificateHandler : IDisposable
    {
        protected virtual bool ValidateCertificate(byte[] certificateData) => false;
        internal bool Validate(byte[] certificateData) => ValidateCertificate(certificateData);
        public virtual void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => GetTexture(uri, false);
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(!nonReadable), null);
    }

    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType), null);
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) => GetAssetBundle(uri, 0u);
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) =>
            new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAssetBundle(uri, crc), null);
    }
}
