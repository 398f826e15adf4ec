// Stand-in for UnityEngine (Unity's engine cannot run here): the assets and render components the
// scripts touch: Font, Texture2D (pixels kept in memory, images decoded by StbImageSharp), Sprite,
// Canvas and CanvasGroup (their values only, nothing is drawn).
using System;
using StbImageSharp;

namespace UnityEngine
{
    public class Font : Object
    {
    }

    // pixels bottom row first, as in Unity
    public class Texture2D : Object
    {
        private Color[] m_kPixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            m_kPixels = new Color[width * height];
        }

        public int width { get; private set; }
        public int height { get; private set; }

        public void SetPixel(int x, int y, Color color)
        {
            m_kPixels[y * width + x] = color;
        }

        // u, v in 0..1, texel centres at (i + 0.5) / size, edges clamped
        public Color GetPixelBilinear(float u, float v)
        {
            float fX = u * width - 0.5f;
            float fY = v * height - 0.5f;
            int iX0 = (int)Math.Floor(fX);
            int iY0 = (int)Math.Floor(fY);
            float fTx = fX - iX0;
            float fTy = fY - iY0;
            Color kBottom = Lerp(Pixel(iX0, iY0), Pixel(iX0 + 1, iY0), fTx);
            Color kTop = Lerp(Pixel(iX0, iY0 + 1), Pixel(iX0 + 1, iY0 + 1), fTx);
            return Lerp(kBottom, kTop, fTy);
        }

        public void Apply()
        {
            // nothing to upload: the pixels are the texture
        }

        // Unity's ImageConversion.LoadImage: PNG/JPG bytes replace size and pixels; false if no image
        internal bool LoadImage(byte[] data)
        {
            ImageResult kImage;
            try
            {
                kImage = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            width = kImage.Width;
            height = kImage.Height;
            m_kPixels = new Color[width * height];
            byte[] kData = kImage.Data;
            for (int y = 0; y < height; y++)
            {
                int iSrcRow = (height - 1 - y) * width * 4;    // the file's rows run top down
                for (int x = 0; x < width; x++)
                {
                    int i = iSrcRow + x * 4;
                    m_kPixels[y * width + x] = new Color(kData[i] / 255f, kData[i + 1] / 255f, kData[i + 2] / 255f, kData[i + 3] / 255f);
                }
            }
            return true;
        }

        private Color Pixel(int x, int y)
        {
            x = Math.Max(0, Math.Min(width - 1, x));
            y = Math.Max(0, Math.Min(height - 1, y));
            return m_kPixels[y * width + x];
        }

        private static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        // no drawing here: only the texture is kept
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1.0f;
    }
}
