/*
 * A null array is skipped silently. Otherwise every byte is written from offset 0.
 */
using System.IO;

/// <summary>
/// Stream 的扩展：写入整个字节数组（上传表单里的文件内容）。
/// </summary>
public static class StreamExtension
{
    public static void WriteArray(this Stream stream, byte[] bytes)
    {
        if (bytes == null)
        {
            return;
        }
        stream.Write(bytes, 0, bytes.Length);
    }
}
