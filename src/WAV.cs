using System;

/// <summary>
/// 解析 WAV 数据（16 位 PCM）：采样率、声道数和每个声道的采样（-1..1）。
/// </summary>
public class WAV
{
    public float[] LeftChannel { get; private set; }
    public float[] RightChannel { get; private set; }
    public int ChannelCount { get; private set; }
    public int SampleCount { get; private set; }
    public int Frequency { get; private set; }

    public WAV(byte[] wav)
    {
        // RIFF header: channels at 22, sample rate at 24, then chunks from 12 on.
        ChannelCount = BitConverter.ToInt16(wav, 22);
        Frequency = BitConverter.ToInt32(wav, 24);

        int pos = 12;
        while (pos + 8 <= wav.Length &&
               !(wav[pos] == 'd' && wav[pos + 1] == 'a' && wav[pos + 2] == 't' && wav[pos + 3] == 'a'))
        {
            int chunkSize = BitConverter.ToInt32(wav, pos + 4);
            pos += 8 + chunkSize;
        }
        int dataSize = pos + 8 <= wav.Length ? BitConverter.ToInt32(wav, pos + 4) : 0;
        pos += 8;
        dataSize = Math.Max(0, Math.Min(dataSize, wav.Length - pos));

        int channels = Math.Max(1, ChannelCount);
        SampleCount = dataSize / 2 / channels;
        LeftChannel = new float[SampleCount];
        RightChannel = channels == 2 ? new float[SampleCount] : null;

        for (int i = 0; i < SampleCount; i++)
        {
            LeftChannel[i] = BitConverter.ToInt16(wav, pos) / 32768f;
            pos += 2;
            if (channels == 2)
            {
                RightChannel[i] = BitConverter.ToInt16(wav, pos) / 32768f;
                pos += 2;
            }
            else if (channels > 2)
            {
                pos += 2 * (channels - 1);
            }
        }
    }

    public override string ToString()
    {
        return string.Format("[WAV: LeftChannel={0}, RightChannel={1}, ChannelCount={2}, SampleCount={3}, Frequency={4}]",
            LeftChannel, RightChannel, ChannelCount, SampleCount, Frequency);
    }
}
