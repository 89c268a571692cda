using System;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// 把 AudioClip 编码为 WAV（16 位 PCM，保持原声道数和采样率）。
/// </summary>
public static class WavUtility
{
    public static byte[] FromAudioClip(AudioClip clip)
    {
        if (clip == null)
            return new byte[0];

        float[] samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);

        int dataSize = samples.Length * 2;
        using (MemoryStream stream = new MemoryStream(44 + dataSize))
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            writer.Write(Encoding.ASCII.GetBytes("RIFF"));
            writer.Write(36 + dataSize);
            writer.Write(Encoding.ASCII.GetBytes("WAVE"));
            writer.Write(Encoding.ASCII.GetBytes("fmt "));
            writer.Write(16);                                   // fmt chunk size
            writer.Write((short)1);                             // PCM
            writer.Write((short)clip.channels);
            writer.Write(clip.frequency);
            writer.Write(clip.frequency * clip.channels * 2);    // byte rate
            writer.Write((short)(clip.channels * 2));           // block align
            writer.Write((short)16);                            // bits per sample
            writer.Write(Encoding.ASCII.GetBytes("data"));
            writer.Write(dataSize);
            foreach (float sample in samples)
            {
                writer.Write((short)(Mathf.Clamp(sample, -1f, 1f) * short.MaxValue));
            }
            writer.Flush();
            return stream.ToArray();
        }
    }
}
