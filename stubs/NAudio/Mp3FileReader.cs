// Stand-in for NAudio's Windows-only Mp3FileReader and WaveFormatConversionStream (their NAudio builds decode
// through the Windows ACM codecs, so they do not run here): only the members this project calls. The rest of
// NAudio.Wave (WaveStream, WaveFileReader, WaveFileWriter, WaveFormat) is the served NAudio.Core package;
// MP3 frames are really decoded by the served NLayer package into 16-bit PCM.
using System;
using System.IO;
using NLayer;

namespace NAudio.Wave
{
    // The decoded 16-bit PCM both readers hand out, kept in memory.
    public abstract class PcmMemoryStream : WaveStream
    {
        protected readonly MemoryStream pcm = new MemoryStream();
        protected WaveFormat format;

        public override WaveFormat WaveFormat => format;
        public override long Length => pcm.Length;
        public override long Position { get => pcm.Position; set => pcm.Position = Math.Max(0, Math.Min(value, pcm.Length)); }
        public override int Read(byte[] buffer, int offset, int count) => pcm.Read(buffer, offset, count);

        protected override void Dispose(bool disposing)
        {
            if (disposing) pcm.Dispose();
            base.Dispose(disposing);
        }
    }

    public class Mp3FileReader : PcmMemoryStream
    {

        public Mp3FileReader(Stream inputStream) : this(inputStream, false) { }

        Mp3FileReader(Stream inputStream, bool ownStream)
        {
            try
            {
                using (var mpeg = new MpegFile(inputStream))
                {
                    format = new WaveFormat(mpeg.SampleRate, 16, mpeg.Channels);
                    var buffer = new byte[64 * 1024];
                    int read;
                    while ((read = mpeg.ReadSamplesInt16(buffer, 0, buffer.Length)) > 0)
                        pcm.Write(buffer, 0, read);
                }
            }
            finally
            {
                if (ownStream) inputStream.Dispose();
            }
            pcm.Position = 0;
        }
    }

    public class WaveFormatConversionStream : PcmMemoryStream
    {

        // PCM comes back as it is; 32-bit IEEE float is converted to 16-bit PCM. Other encodings need a codec not present here.
        public static WaveStream CreatePcmStream(WaveStream sourceStream)
        {
            if (sourceStream.WaveFormat.Encoding == WaveFormatEncoding.Pcm) return sourceStream;
            return new WaveFormatConversionStream(new WaveFormat(sourceStream.WaveFormat.SampleRate, 16, sourceStream.WaveFormat.Channels), sourceStream);
        }

        public WaveFormatConversionStream(WaveFormat targetFormat, WaveStream sourceStream)
        {
            var source = sourceStream.WaveFormat;
            if (targetFormat.Encoding != WaveFormatEncoding.Pcm || targetFormat.BitsPerSample != 16 ||
                source.Encoding != WaveFormatEncoding.IeeeFloat || source.BitsPerSample != 32 ||
                source.SampleRate != targetFormat.SampleRate || source.Channels != targetFormat.Channels)
                throw new ArgumentException($"No codec here converts {source} to {targetFormat}");
            format = targetFormat;
            var buffer = new byte[4 * 4096];
            int read;
            while ((read = sourceStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                for (int i = 0; i + 4 <= read; i += 4)
                {
                    float f = Math.Clamp(BitConverter.ToSingle(buffer, i), -1f, 1f);
                    short s = (short)Math.Round(f * short.MaxValue);
                    pcm.WriteByte((byte)s);
                    pcm.WriteByte((byte)(s >> 8));
                }
            }
            pcm.Position = 0;
        }
    }
}
