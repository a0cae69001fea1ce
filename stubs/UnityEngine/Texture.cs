// Stand-in for UnityEngine.Texture, Texture2D, RenderTexture, Sprite and ImageConversion (Unity engine): textures keep a
// pixel buffer; PNG encoding/decoding is real (zlib via System.IO.Compression); ReadPixels has no framebuffer to read,
// so it fills with the main camera's background colour.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

    public class Texture : Object
    {
        protected int w, h;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode;
        public virtual bool isReadable => true;
    }

    public class Texture2D : Texture
    {
        Color[] px;
        public TextureFormat format;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { format = textureFormat; Reinitialize(width, height); }
        public bool Reinitialize(int width, int height) { w = Math.Max(1, width); h = Math.Max(1, height); px = new Color[w * h]; return true; }
        public bool Reinitialize(int width, int height, TextureFormat f, bool mipChain) { format = f; return Reinitialize(width, height); }
        public bool Resize(int width, int height) => Reinitialize(width, height);
        public bool Resize(int width, int height, TextureFormat f, bool mipChain) => Reinitialize(width, height, f, mipChain);
        Color Fix(Color c) => format == TextureFormat.RGB24 || format == TextureFormat.RGB565 ? new Color(c.r, c.g, c.b, 1f) : c;
        /// <summary>
        /// Coordinates outside the texture are always clamped to the edge here, whatever wrapMode
        /// holds, unlike Unity, which clamps or repeats according to the wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) => px[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) px[y * w + x] = Fix(c); }
        public Color[] GetPixels() => (Color[])px.Clone();
        public void SetPixels(Color[] colors) { for (int i = 0; i < px.Length && i < colors.Length; i++) px[i] = Fix(colors[i]); }
        public Color32[] GetPixels32() => Array.ConvertAll(px, c => (Color32)c);
        public void SetPixels32(Color32[] colors) { for (int i = 0; i < px.Length && i < colors.Length; i++) px[i] = Fix(colors[i]); }
        public void Apply() { }
        /// <summary>
        /// makeNoLongerReadable is ignored in this stub, so pixels stay readable afterwards, unlike
        /// Unity, which drops the CPU copy of the pixels.
        /// </summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        // Copies a block of the current render target to (destX, destY); the stand-in has no framebuffer.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            var cam = Camera.main; Color bg = cam != null ? cam.backgroundColor : Color.black; bg.a = 1f;
            for (int y = 0; y < (int)source.height; y++) for (int x = 0; x < (int)source.width; x++) SetPixel(destX + x, destY + y, bg);
        }
        public byte[] EncodeToPNG() => ImageConversion.EncodeToPNG(this);
        public bool LoadImage(byte[] data) => ImageConversion.LoadImage(this, data);
        public bool LoadImage(byte[] data, bool markNonReadable) => ImageConversion.LoadImage(this, data, markNonReadable);
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public int depth;
        public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }
        public bool Create() => true;
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
            => new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
    }

    public static class ImageConversion
    {
        static readonly uint[] crcTable = MakeCrcTable();
        static uint[] MakeCrcTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
            return t;
        }
        static void Chunk(Stream s, string type, byte[] data)
        {
            void U32(uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }
            U32((uint)data.Length);
            var td = new byte[4 + data.Length]; for (int i = 0; i < 4; i++) td[i] = (byte)type[i]; data.CopyTo(td, 4);
            s.Write(td, 0, td.Length);
            uint c = 0xFFFFFFFFu; foreach (var b in td) c = crcTable[(c ^ b) & 0xFF] ^ (c >> 8);
            U32(c ^ 0xFFFFFFFFu);
        }
        static byte B(float f) => (byte)Mathf.Round(Mathf.Clamp01(f) * 255f);

        // 8-bit RGB (RGB24 textures) or RGBA PNG, rows stored top first, filter 0.
        public static byte[] EncodeToPNG(this Texture2D tex)
        {
            bool alpha = tex.format != TextureFormat.RGB24 && tex.format != TextureFormat.RGB565;
            int w = tex.width, h = tex.height, bpp = alpha ? 4 : 3;
            var raw = new byte[(w * bpp + 1) * h];
            int o = 0;
            for (int y = h - 1; y >= 0; y--)
            {
                raw[o++] = 0;
                for (int x = 0; x < w; x++) { var c = tex.GetPixel(x, y); raw[o++] = B(c.r); raw[o++] = B(c.g); raw[o++] = B(c.b); if (alpha) raw[o++] = B(c.a); }
            }
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            ihdr[0] = (byte)(w >> 24); ihdr[1] = (byte)(w >> 16); ihdr[2] = (byte)(w >> 8); ihdr[3] = (byte)w;
            ihdr[4] = (byte)(h >> 24); ihdr[5] = (byte)(h >> 16); ihdr[6] = (byte)(h >> 8); ihdr[7] = (byte)h;
            ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
            Chunk(ms, "IHDR", ihdr); Chunk(ms, "IDAT", z.ToArray()); Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        public static bool LoadImage(this Texture2D tex, byte[] data) => LoadImage(tex, data, false);
        // Decodes non-interlaced PNGs (grey, RGB, palette, grey+alpha, RGBA; 1-16 bits); the texture takes the image's size.
        public static bool LoadImage(this Texture2D tex, byte[] data, bool markNonReadable)
        {
            try
            {
                // Only PNG data is decoded here, so JPEG bytes give false, unlike Unity's
                // LoadImage, which accepts JPEG as well.
                if (data == null || data.Length < 33 || data[0] != 137 || data[1] != 80 || data[2] != 78 || data[3] != 71) return false;
                int U(int i) => data[i] << 24 | data[i + 1] << 16 | data[i + 2] << 8 | data[i + 3];
                int w = 0, h = 0, depth = 8, ctype = 0; byte[] pal = null, trns = null; var idat = new MemoryStream();
                for (int p = 8; p + 8 <= data.Length;)
                {
                    int len = U(p); string type = System.Text.Encoding.ASCII.GetString(data, p + 4, 4); int d = p + 8;
                    if (type == "IHDR") { w = U(d); h = U(d + 4); depth = data[d + 8]; ctype = data[d + 9]; if (data[d + 12] != 0) return false; }
                    else if (type == "PLTE") pal = data[d..(d + len)];
                    else if (type == "tRNS") trns = data[d..(d + len)];
                    else if (type == "IDAT") idat.Write(data, d, len);
                    else if (type == "IEND") break;
                    p = d + len + 4;
                }
                int ch = ctype switch { 0 => 1, 2 => 3, 3 => 1, 4 => 2, 6 => 4, _ => 0 };
                if (w <= 0 || h <= 0 || ch == 0) return false;
                idat.Position = 0;
                var raw = new MemoryStream(); using (var zs = new ZLibStream(idat, CompressionMode.Decompress)) zs.CopyTo(raw);
                byte[] r = raw.ToArray();
                int bitsPP = ch * depth, bpp = Math.Max(1, bitsPP / 8), stride = (w * bitsPP + 7) / 8;
                if (r.Length < (stride + 1) * h) return false;
                var prev = new byte[stride]; var cur = new byte[stride];
                tex.Reinitialize(w, h, ctype == 6 || ctype == 4 || trns != null ? TextureFormat.RGBA32 : TextureFormat.RGB24, false);
                int max = (1 << Math.Min(depth, 8)) - 1;
                for (int row = 0; row < h; row++)
                {
                    int f = r[row * (stride + 1)]; Array.Copy(r, row * (stride + 1) + 1, cur, 0, stride);
                    for (int i = 0; i < stride; i++)
                    {
                        int a = i >= bpp ? cur[i - bpp] : 0, b = prev[i], c = i >= bpp ? prev[i - bpp] : 0;
                        int pr = f switch { 1 => a, 2 => b, 3 => (a + b) / 2, 4 => Paeth(a, b, c), _ => 0 };
                        cur[i] = (byte)(cur[i] + pr);
                    }
                    for (int x = 0; x < w; x++)
                    {
                        // Sample k of pixel x, scaled to 0..1 (16-bit samples use their high byte).
                        float S(int k) { int bit = (x * ch + k) * depth; int v = depth >= 8 ? cur[bit / 8] : (cur[bit / 8] >> (8 - depth - bit % 8)) & max; return v / (float)max; }
                        int Raw(int k) { int bit = (x * ch + k) * depth; return depth >= 8 ? cur[bit / 8] : (cur[bit / 8] >> (8 - depth - bit % 8)) & max; }
                        Color col;
                        switch (ctype)
                        {
                            case 0: col = new Color(S(0), S(0), S(0), trns != null && trns.Length >= 2 && Raw(0) == (depth == 16 ? trns[0] : trns[1]) ? 0f : 1f); break;
                            case 2: col = new Color(S(0), S(1), S(2)); break;
                            case 3: { int i = Raw(0); col = pal != null && i * 3 + 2 < pal.Length ? new Color(pal[i * 3] / 255f, pal[i * 3 + 1] / 255f, pal[i * 3 + 2] / 255f, trns != null && i < trns.Length ? trns[i] / 255f : 1f) : Color.black; break; }
                            case 4: col = new Color(S(0), S(0), S(0), S(1)); break;
                            default: col = new Color(S(0), S(1), S(2), S(3)); break;
                        }
                        tex.SetPixel(x, h - 1 - row, col);
                    }
                    (prev, cur) = (cur, prev);
                }
                return true;
            }
            catch (Exception) { return false; }
        }
        static int Paeth(int a, int b, int c) { int p = a + b - c, pa = Math.Abs(p - a), pb = Math.Abs(p - b), pc = Math.Abs(p - c); return pa <= pb && pa <= pc ? a : pb <= pc ? b : c; }
    }
}
