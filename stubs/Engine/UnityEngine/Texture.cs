// Stand-in for the Unity engine's texture part: Texture, Texture2D with a real pixel buffer
// (PNG/JPG decoding with StbImageSharp, PNG encoding with StbImageWriteSharp), RenderTexture and Sprite.
// Pixel rows are kept bottom-up like Unity (row 0 is the bottom of the image).
using System;
using System.IO;

namespace UnityEngine
{
    public enum FilterMode { Bilinear = 1 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1, Mirror = 2, MirrorOnce = 3 }
    public enum TextureFormat
    {
        RGB24 = 3, RGBA32 = 4, RGB565 = 7, R16 = 9, DXT1 = 10, RHalf = 15, RGHalf = 16, RFloat = 18, RGFloat = 19,
        ETC_RGB4 = 34, R8 = 63, RG16 = 62
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public FilterMode filterMode = FilterMode.Bilinear;
        public TextureWrapMode wrapMode = TextureWrapMode.Repeat;
    }

    public class Texture2D : Texture
    {
        private Color32[] m_Pixels;
        private int m_Width, m_Height;
        private TextureFormat m_Format;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height, textureFormat, mipChain, false) { }
        /// <summary>
        /// mipChain and linear are not used: no mip levels are built and colour space is not
        /// tracked, whereas Unity allocates a mip chain when mipChain is true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear)
        {
            Init(width, height, textureFormat);
        }

        private void Init(int w, int h, TextureFormat format)
        {
            if (w < 0 || h < 0) throw new ArgumentException("Texture dimensions must be non-negative: " + w + "x" + h);
            m_Width = w; m_Height = h; m_Format = format;
            m_Pixels = new Color32[w * h];
            // A new Unity texture is not blank black; it is a light grey.
            Color32 init = new Color32(205, 205, 205, HasAlpha(format) ? (byte)205 : (byte)255);
            for (int i = 0; i < m_Pixels.Length; i++) m_Pixels[i] = init;
        }

        private static bool HasAlpha(TextureFormat f)
        {
            return !(f == TextureFormat.RGB24 || f == TextureFormat.RGB565 || f == TextureFormat.R8 || f == TextureFormat.R16
                     || f == TextureFormat.RG16 || f == TextureFormat.DXT1 || f == TextureFormat.ETC_RGB4
                     || f == TextureFormat.RHalf || f == TextureFormat.RGHalf || f == TextureFormat.RFloat || f == TextureFormat.RGFloat);
        }

        private Color32 Fix(Color32 c) { if (!HasAlpha(m_Format)) c.a = 255; return c; }

        public override int width { get { return m_Width; } set { throw new NotSupportedException("Texture2D width is read-only; use Resize"); } }
        public override int height { get { return m_Height; } set { throw new NotSupportedException("Texture2D height is read-only; use Resize"); } }
        public TextureFormat format { get { return m_Format; } }

        private static Texture2D Filled(int w, int h, Color32 c, string name)
        {
            var t = new Texture2D(w, h, TextureFormat.RGBA32, false);
            for (int i = 0; i < t.m_Pixels.Length; i++) t.m_Pixels[i] = c;
            t.name = name;
            return t;
        }

        // A 1x1 white texture for missing art.
        internal static Texture2D CreateBlank() { return Filled(1, 1, new Color32(255, 255, 255, 255), "blank"); }

        // --- decoding / encoding ---
        public bool LoadImage(byte[] data) { return LoadImage(data, false); }

        /// <summary>
        /// markNonReadable is ignored, so the pixels stay readable after loading; in Unity, passing
        /// true frees the CPU copy, so later pixel reads fail.
        /// </summary>
        public bool LoadImage(byte[] data, bool markNonReadable)
        {
            if (data == null || data.Length == 0) return false;
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            if (img == null || img.Data == null) return false;
            bool png = data.Length >= 8 && data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G';
            int w = img.Width, h = img.Height;
            // Unity: PNG loads as RGBA32, JPG as RGB24.
            m_Width = w; m_Height = h; m_Format = png ? TextureFormat.RGBA32 : TextureFormat.RGB24;
            m_Pixels = new Color32[w * h];
            byte[] d = img.Data;
            for (int y = 0; y < h; y++)
            {
                int src = (h - 1 - y) * w * 4, dst = y * w;
                for (int x = 0; x < w; x++, src += 4)
                    m_Pixels[dst + x] = new Color32(d[src], d[src + 1], d[src + 2], d[src + 3]);
            }
            return true;
        }

        private byte[] TopDownRGBA()
        {
            byte[] d = new byte[m_Width * m_Height * 4];
            for (int y = 0; y < m_Height; y++)
            {
                int dst = (m_Height - 1 - y) * m_Width * 4, src = y * m_Width;
                for (int x = 0; x < m_Width; x++, dst += 4)
                {
                    Color32 c = Fix(m_Pixels[src + x]);
                    d[dst] = c.r; d[dst + 1] = c.g; d[dst + 2] = c.b; d[dst + 3] = c.a;
                }
            }
            return d;
        }

        public byte[] EncodeToPNG()
        {
            if (m_Width == 0 || m_Height == 0) return new byte[0];
            using (var ms = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(TopDownRGBA(), m_Width, m_Height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
                return ms.ToArray();
            }
        }

        // --- pixel access ---
        private static int Wrap(int v, int size, TextureWrapMode mode)
        {
            if (size <= 0) return 0;
            switch (mode)
            {
                case TextureWrapMode.Clamp: return v < 0 ? 0 : (v >= size ? size - 1 : v);
                case TextureWrapMode.Mirror:
                    {
                        int period = size * 2;
                        int m = ((v % period) + period) % period;
                        return m < size ? m : period - 1 - m;
                    }
                case TextureWrapMode.MirrorOnce:
                    {
                        int a = v < 0 ? -v - 1 : v;
                        return a >= size ? size - 1 : a;
                    }
                default: return ((v % size) + size) % size;
            }
        }

        private Color32 At(int x, int y)
        {
            if (m_Pixels.Length == 0) return new Color32(0, 0, 0, 0);
            return Fix(m_Pixels[Wrap(y, m_Height, wrapMode) * m_Width + Wrap(x, m_Width, wrapMode)]);
        }

        public Color GetPixelBilinear(float u, float v)
        {
            if (m_Pixels.Length == 0) return new Color(0, 0, 0, 0);
            float fx = u * m_Width - 0.5f, fy = v * m_Height - 0.5f;
            int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
            float tx = fx - x0, ty = fy - y0;
            Color c00 = At(x0, y0), c10 = At(x0 + 1, y0), c01 = At(x0, y0 + 1), c11 = At(x0 + 1, y0 + 1);
            return Lerp(Lerp(c00, c10, tx), Lerp(c01, c11, tx), ty);
        }

        private static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public Color32[] GetPixels32() { return GetPixels32(0); }

        /// <summary>
        /// miplevel is ignored and the full-size pixels always come back, because this stub keeps
        /// no mip levels; Unity returns the smaller array of the level asked for.
        /// </summary>
        public Color32[] GetPixels32(int miplevel)
        {
            var r = new Color32[m_Pixels.Length];
            for (int i = 0; i < r.Length; i++) r[i] = Fix(m_Pixels[i]);
            return r;
        }

        private void CheckBlock(int x, int y, int w, int h)
        {
            if (x < 0 || y < 0 || w < 0 || h < 0 || x + w > m_Width || y + h > m_Height)
                throw new ArgumentException("Texture rectangle is out of bounds (" + x + "," + y + "," + w + "," + h + ") for " + m_Width + "x" + m_Height);
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_Width || y >= m_Height) return;
            m_Pixels[y * m_Width + x] = Fix(color);
        }

        public void SetPixels(Color[] colors) { SetPixels(0, 0, m_Width, m_Height, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            if (colors == null) throw new ArgumentNullException("colors");
            SetPixels32(x, y, blockWidth, blockHeight, Array.ConvertAll(colors, c => (Color32)c));
        }

        public void SetPixels32(Color32[] colors) { SetPixels32(0, 0, m_Width, m_Height, colors); }

        public void SetPixels32(int x, int y, int blockWidth, int blockHeight, Color32[] colors)
        {
            if (colors == null) throw new ArgumentNullException("colors");
            CheckBlock(x, y, blockWidth, blockHeight);
            if (colors.Length < blockWidth * blockHeight) throw new ArgumentException("Array size must be at least width*height");
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++)
                    m_Pixels[(y + j) * m_Width + x + i] = Fix(colors[j * blockWidth + i]);
        }

        /// <summary>
        /// Does nothing, since writes go straight into m_Pixels and every read sees them at once;
        /// in Unity, Apply uploads the CPU-side changes to the GPU.
        /// </summary>
        public void Apply() { }

        // Unity's Resize: new size, contents undefined (here the initial grey).
        public bool Resize(int width, int height) { Init(width, height, m_Format); return true; }

        // Reads from the active render target. Nothing is rendered here, so the frame is a plain grey.
        public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

        /// <summary>
        /// Only the rectangle's size is used: source.x, source.y and recalculateMipMaps are
        /// ignored, and RenderTexture.active is never read. For example, a 4x3 rect with destX 2
        /// and destY 0 greys columns 2 to 5 of rows 0 to 2, and cells outside the texture are
        /// skipped.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            Color32 grey = new Color32(128, 128, 128, 255);
            int w = (int)source.width, h = (int)source.height;
            for (int j = 0; j < h; j++)
                for (int i = 0; i < w; i++)
                {
                    int x = destX + i, y = destY + j;
                    if (x >= 0 && y >= 0 && x < m_Width && y < m_Height) m_Pixels[y * m_Width + x] = Fix(grey);
                }
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Only stored here; in Unity, setting it changes the render target.
        /// </summary>
        public static RenderTexture active { get; set; }
        /// <summary>
        /// depth is not kept and no GPU buffer is made.
        /// </summary>
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public sealed class Sprite : Object
    {
        private Texture2D m_Texture;

        public Sprite() { }

        public Texture2D texture { get { return m_Texture; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            if (texture == null) { Debug.LogError("Sprite.Create: texture is null"); return null; }
            if (rect.x < 0 || rect.y < 0 || rect.width <= 0 || rect.height <= 0 || rect.x + rect.width > texture.width || rect.y + rect.height > texture.height)
            {
                Debug.LogError("Could not create sprite (" + rect.x + ", " + rect.y + ", " + rect.width + ", " + rect.height + ") from a " + texture.width + "x" + texture.height + " texture.");
                return null;
            }
            // rect, pivot and pixelsPerUnit are checked but not stored, so this sprite exposes
            // only its texture; Unity's Sprite keeps them as rect, pivot and pixelsPerUnit.
            return new Sprite { m_Texture = texture, name = string.Empty };
        }

        // A blank 1x1 sprite for missing art (used by Resources.Load).
        internal static Sprite CreateBlank()
        {
            Sprite s = Create(Texture2D.CreateBlank(), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100f);
            s.name = "blank";
            return s;
        }
    }
}
