// Stand-in for the Unity engine's textures and sprites: Texture, Texture2D (real pixels, bottom row
// first; JPG encoding and image decoding by StbImageWriteSharp/StbImageSharp), RenderTexture, Sprite.
// A texture's name goes into its JPG as the file's comment and comes back with LoadImage, so that a
// placeholder picture read from a cache still tells whose it is.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3 }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels;

        void Init(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color[w * h];
        }

        public Texture2D(int width, int height) { Init(width, height); }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { Init(width, height); }

        public Color GetPixel(int x, int y) { return pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)]; }
        public Color[] GetPixels() { return (Color[])pixels.Clone(); }
        public void SetPixels(Color[] colors) { SetPixels(0, 0, width, height, colors); }

        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                Array.Copy(colors, j * blockWidth, pixels, (y + j) * width + x, blockWidth);
        }

        public void Apply() { }

        // Reads the screen: nothing is rendered, so it reads blank.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            for (int j = 0; j < (int)source.height && destY + j < height; j++)
                for (int i = 0; i < (int)source.width && destX + i < width; i++) pixels[(destY + j) * width + destX + i] = default;
        }

        public byte[] EncodeToJPG()
        {
            byte[] data = new byte[width * height * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                Color c = pixels[(height - 1 - i / width) * width + i % width];
                data[i * 4] = B(c.r); data[i * 4 + 1] = B(c.g); data[i * 4 + 2] = B(c.b); data[i * 4 + 3] = B(c.a);
            }
            var ms = new MemoryStream();
            new StbImageWriteSharp.ImageWriter().WriteJpg(data, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms, 75);
            byte[] jpg = ms.ToArray(), comment = Encoding.UTF8.GetBytes(name);
            if (comment.Length == 0) return jpg;
            // The comment segment (FF FE, its length) right after the start of image (FF D8).
            byte[] segment = { 0xFF, 0xFE, (byte)((comment.Length + 2) >> 8), (byte)(comment.Length + 2) };
            return jpg.Take(2).Concat(segment).Concat(comment).Concat(jpg.Skip(2)).ToArray();
        }

        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Init(img.Width, img.Height);
            if (data.Length > 6 && data[2] == 0xFF && data[3] == 0xFE) name = Encoding.UTF8.GetString(data, 6, (data[4] << 8 | data[5]) - 2);
            for (int i = 0; i < pixels.Length; i++)
                pixels[(height - 1 - i / width) * width + i % width] = new Color(img.Data[i * 4] / 255f, img.Data[i * 4 + 1] / 255f, img.Data[i * 4 + 2] / 255f, img.Data[i * 4 + 3] / 255f);
            return true;
        }

        static byte B(float v) { return (byte)(Math.Clamp(v, 0f, 1f) * 255 + 0.5f); }
    }

    // Only its size: nothing is rendered into it.
    public class RenderTexture : Texture
    {
        public int antiAliasing { set { } }
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }
}
