// Stand-in for Unity's textures, render textures and sprites (UnityEngine, not available here): only the members this project calls.
// Pixels live in memory; nothing reaches a GPU. Encoded bytes given to LoadImage are kept and handed back by EncodeToPNG/JPG.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGBAHalf = 17 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
    public enum RenderTextureReadWrite { Default, Linear, sRGB }

    public class Texture : Object
    {
        protected int w, h;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        Color[] pixels;
        byte[] encoded;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { w = width; h = height; format = textureFormat; }

        Color[] Pixels => pixels ??= new Color[Math.Max(0, w * h)];

        public bool LoadImage(byte[] data)
        {
            if (data == null || !ReadImageSize(data, out int iw, out int ih)) return false;
            // Unity decodes the image into pixels, while here only the size is read, so GetPixels
            // afterwards gives a cleared array and EncodeToPNG hands back the loaded bytes.
            w = iw; h = ih; pixels = null; encoded = (byte[])data.Clone();
            return true;
        }

        // Width/height from a PNG IHDR or a JPEG SOF marker.
        internal static bool ReadImageSize(byte[] d, out int width, out int height)
        {
            width = height = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte m = d[i + 1];
                    if (m == 0xFF || m == 0x01 || (m >= 0xD0 && m <= 0xD9)) { i += 2; continue; }
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        height = (d[i + 5] << 8) | d[i + 6];
                        width = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        public byte[] EncodeToPNG() => encoded != null ? (byte[])encoded.Clone() : EncodePng();
        /// <summary>
        /// Unity encodes a JPEG here, while this stub gives the same bytes as EncodeToPNG: the
        /// loaded file if no pixel has changed since, else a PNG.
        /// </summary>
        public byte[] EncodeToJPG() => EncodeToPNG();

        byte[] EncodePng()
        {
            var raw = new MemoryStream();
            var px = Pixels;
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color c = px[y * w + x];
                    raw.WriteByte(ToByte(c.r)); raw.WriteByte(ToByte(c.g)); raw.WriteByte(ToByte(c.b)); raw.WriteByte(ToByte(c.a));
                }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            BE(ihdr, 0, w); BE(ihdr, 4, h); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static byte ToByte(float f) => (byte)Math.Round(Math.Clamp(f, 0f, 1f) * 255f);
        static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BE(head, 0, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head); s.Write(data);
            uint crc = 0xFFFFFFFF;
            void Add(byte[] b, int from) { for (int i = from; i < b.Length; i++) { crc ^= b[i]; for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1; } }
            Add(head, 4); Add(data, 0);
            var c = new byte[4]; BE(c, 0, (int)~crc); s.Write(c);
        }

        /// <summary>
        /// Coordinates outside the texture are clamped to the edge pixel, while Unity's
        /// GetPixelBilinear follows the texture's wrap mode, which repeats by default.
        /// </summary>
        Color GetPixel(int x, int y) => Pixels[Math.Clamp(y, 0, h - 1) * w + Math.Clamp(x, 0, w - 1)];
        public Color GetPixelBilinear(float u, float v)
        {
            if (w == 0 || h == 0) return default;
            float fx = u * w - 0.5f, fy = v * h - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
            Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
            return Color.Lerp(a, b, ty);
        }
        /// <summary>
        /// The mip level is ignored, since only one full-size level is kept, while Unity returns a
        /// smaller array for a higher level.
        /// </summary>
        public Color[] GetPixels(int miplevel = 0) => (Color[])Pixels.Clone();
        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= w || y >= h) return;
            Pixels[y * w + x] = color; encoded = null;
        }
        public void SetPixels(Color[] colors, int miplevel = 0) => SetPixels(0, 0, w, h, colors, miplevel);
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors, int miplevel)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    if (j * blockWidth + i < colors.Length) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
            encoded = null;
        }
        // Nothing is rendered, so the read area stays as it is; the texture now holds its pixels, not earlier bytes.
        public void ReadPixels(Rect source, int destX, int destY) => encoded = null;
        /// <summary>
        /// Unity uploads the pixels to the GPU here, while in this stub the call does nothing.
        /// </summary>
        public void Apply() { }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(Texture2D tex, byte[] data) => tex.LoadImage(data);
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public int depth { get; set; }
        public int antiAliasing { get; set; } = 1;
        public RenderTextureFormat format { get; set; }
        bool created;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { w = width; h = height; this.depth = depth; this.format = format; }

        public bool Create() => created = true;
        public void Release() => created = false;

        /// <summary>
        /// Unity hands back a pooled texture when one matches, while here each call makes a new one
        /// and ReleaseTemporary only marks it released.
        /// </summary>
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) => new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp) => temp?.Release();
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        float pixelsPerUnit = 100f;
        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit);
                Vector2 c = new Vector2((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit);
                return new Bounds(new Vector3(c.x, c.y, 0), new Vector3(size.x, size.y, 0));
            }
        }

        // pivot is given relative to the rect (0..1); the sprite keeps it in pixels, as Unity reports it.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) return null;
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }
    }
}
