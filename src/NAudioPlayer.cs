/*
 * Turns mp3 or wav bytes into a Unity AudioClip by decoding them to PCM with NAudio, rewriting the
 * PCM as an in-memory wav file, parsing that with WAV and loading its left channel into a
 * one-channel clip.
 */
using NAudio.Wave;
using UnityEngine;
using System.IO;

public static class NAudioPlayer
{
    public static AudioClip FromWavData(byte[] buffer, string musicExtensions)
    {
        WaveStream readerStream = null;
        // Extensions are compared exactly, so only lowercase "mp3" and "wav" produce a reader.
        if (musicExtensions == "mp3")
        {
            readerStream = WaveFormatConversionStream.CreatePcmStream(new Mp3FileReader(new MemoryStream(buffer)));
        }

        if (musicExtensions == "wav")
        {
            readerStream = WaveFormatConversionStream.CreatePcmStream(new WaveFileReader(new MemoryStream(buffer)));
        }

        WAV wav = new WAV(NAudioPlayer.AudioMemStream(readerStream).ToArray());
        Debugger.Log(wav);
        AudioClip audioClip = AudioClip.Create("testSound", wav.SampleCount, 1, wav.Frequency, false);
        audioClip.SetData(wav.LeftChannel, 0);
        return audioClip;
    }

    /// <summary>
    /// Reads the whole PCM stream from position 0 into one buffer and writes it behind a wav
    /// header; Convert.ToInt32 throws for streams longer than int.MaxValue bytes.
    /// </summary>
    private static MemoryStream AudioMemStream(WaveStream waveStream)
    {
        MemoryStream outputStream = new MemoryStream();
        using (WaveFileWriter waveFileWriter = new WaveFileWriter(outputStream, waveStream.WaveFormat))
        {
            byte[] bytes = new byte[waveStream.Length];
            waveStream.Position = 0;
            waveStream.Read(bytes, 0, System.Convert.ToInt32(waveStream.Length));
            waveFileWriter.Write(bytes, 0, bytes.Length);
            waveFileWriter.Flush();
        }
        return outputStream;
    }
}
