// Stand-in for UnityEngine's Texture2D, Sprite and WWW: blank images that know their size, read from a PNG or JPEG header.
using System;
using System.IO;

namespace UnityEngine
{
    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            name = "";
        }

        public int width { get; private set; }
        public int height { get; private set; }

        internal static Texture2D Load(string path)
        {
            byte[] data;
            try
            {
                data = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                return null;
            }
            // PNG: the IHDR chunk right after the 8-byte signature holds width and height.
            if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                return Named(new Texture2D(BigEndian(data, 16, 4), BigEndian(data, 20, 4)), path);
            }
            // JPEG: walk the segments to a start-of-frame marker, which holds height then width.
            if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    int marker = data[i + 1];
                    bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (startOfFrame)
                    {
                        return Named(new Texture2D(BigEndian(data, i + 7, 2), BigEndian(data, i + 5, 2)), path);
                    }
                    i += 2 + BigEndian(data, i + 2, 2);
                }
            }
            return null;
        }

        private static Texture2D Named(Texture2D texture, string path)
        {
            texture.name = Path.GetFileNameWithoutExtension(path);
            return texture;
        }

        private static int BigEndian(byte[] data, int offset, int count)
        {
            int value = 0;
            for (int i = 0; i < count; ++i)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }
    }

    public sealed class Sprite : Object
    {
        private Rect m_rect;
        private Vector2 m_pivot;
        private float m_pixelsPerUnit;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            return new Sprite { m_rect = rect, m_pivot = pivot, m_pixelsPerUnit = pixelsPerUnit, name = texture.name };
        }

        public Bounds bounds
        {
            get
            {
                var size = new Vector3(m_rect.width / m_pixelsPerUnit, m_rect.height / m_pixelsPerUnit, 0f);
                return new Bounds(new Vector3((0.5f - m_pivot.x) * size.x, (0.5f - m_pivot.y) * size.y, 0f), size);
            }
        }
    }

    // Loads at once, so a coroutine that yields it goes straight on; a missing or unreadable file gives a null texture.
    public sealed class WWW : CustomYieldInstruction
    {
        private readonly Texture2D m_texture;

        public WWW(string url)
        {
            m_texture = Texture2D.Load(url.StartsWith("file://") ? url.Substring("file://".Length) : url);
        }

        public override bool keepWaiting { get { return false; } }

        public Texture2D texture { get { return m_texture; } }
    }
}
