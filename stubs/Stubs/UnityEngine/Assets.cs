// Stand-in for UnityEngine (Unity's engine cannot run here): the assets and render components the
// scripts touch: Font, Texture2D (pixels kept in memory, images decoded by StbImageSharp), Sprite,
// Canvas and CanvasGroup (their values only, nothing is drawn).
using System;
using StbImageSharp;

namespace UnityEngine
{
    public class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }

    public class Texture : Object
    {
        public virtual int width
        {
            get { return 0; }
        }

        public virtual int height
        {
            get { return 0; }
        }
    }

    // pixels bottom row first, as in Unity
    public class Texture2D : Texture
    {
        private int m_iWidth;
        private int m_iHeight;
        private Color[] m_kPixels;

        public Texture2D(int width, int height)
        {
            m_iWidth = width;
            m_iHeight = height;
            m_kPixels = new Color[width * height];
        }

        public override int width
        {
            get { return m_iWidth; }
        }

        public override int height
        {
            get { return m_iHeight; }
        }

        public Color GetPixel(int x, int y)
        {
            x = Math.Max(0, Math.Min(m_iWidth - 1, x));
            y = Math.Max(0, Math.Min(m_iHeight - 1, y));
            return m_kPixels[y * m_iWidth + x];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x < 0 || y < 0 || x >= m_iWidth || y >= m_iHeight)
            {
                return;
            }
            m_kPixels[y * m_iWidth + x] = color;
        }

        // u, v in 0..1, texel centres at (i + 0.5) / size, edges clamped
        public Color GetPixelBilinear(float u, float v)
        {
            if (m_iWidth == 0 || m_iHeight == 0)
            {
                return new Color(0, 0, 0, 0);
            }
            float fX = u * m_iWidth - 0.5f;
            float fY = v * m_iHeight - 0.5f;
            int iX0 = (int)Math.Floor(fX);
            int iY0 = (int)Math.Floor(fY);
            float fTx = fX - iX0;
            float fTy = fY - iY0;
            Color kBottom = Lerp(GetPixel(iX0, iY0), GetPixel(iX0 + 1, iY0), fTx);
            Color kTop = Lerp(GetPixel(iX0, iY0 + 1), GetPixel(iX0 + 1, iY0 + 1), fTx);
            return Lerp(kBottom, kTop, fTy);
        }

        public void Apply()
        {
            // nothing to upload: the pixels are the texture
        }

        // Unity's ImageConversion.LoadImage: PNG/JPG bytes replace size and pixels
        public bool LoadImage(byte[] data)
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
            if (kImage == null)
            {
                return false;
            }
            m_iWidth = kImage.Width;
            m_iHeight = kImage.Height;
            m_kPixels = new Color[m_iWidth * m_iHeight];
            byte[] kData = kImage.Data;
            for (int y = 0; y < m_iHeight; y++)
            {
                int iSrcRow = (m_iHeight - 1 - y) * m_iWidth * 4;    // the file's rows run top down
                for (int x = 0; x < m_iWidth; x++)
                {
                    int i = iSrcRow + x * 4;
                    m_kPixels[y * m_iWidth + x] = new Color(kData[i] / 255f, kData[i + 1] / 255f, kData[i + 2] / 255f, kData[i + 3] / 255f);
                }
            }
            return true;
        }

        private static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite kSprite = new Sprite();
            kSprite.texture = texture;
            kSprite.rect = rect;
            kSprite.pivot = pivot;
            return kSprite;
        }
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting { get; set; }
        public int sortingOrder { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        private float m_fAlpha = 1.0f;

        public float alpha
        {
            get { return m_fAlpha; }
            set { m_fAlpha = value; }
        }
    }
}
