// Stand-in for the Unity engine: textures and sprites (sizes only, no pixels).
namespace UnityEngine
{
    public class Texture : Object
    {
        [SerializeField] int m_Width;
        [SerializeField] int m_Height;

        protected Texture() { }
        protected Texture(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }

        public virtual int width => m_Width;
        public virtual int height => m_Height;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height) { }

        // Reads the size from PNG or JPEG bytes; null when the bytes are not such an image.
        internal static Texture2D FromImageBytes(byte[] data)
        {
            if (data == null || data.Length < 24) return null;
            if (data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
                return new Texture2D(BigEndian(data, 16, 4), BigEndian(data, 20, 4));
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < data.Length && data[i] == 0xFF)
                {
                    int marker = data[i + 1];
                    bool frame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (frame) return new Texture2D(BigEndian(data, i + 7, 2), BigEndian(data, i + 5, 2));
                    i += 2 + BigEndian(data, i + 2, 2);
                }
            }
            return null;
        }

        static int BigEndian(byte[] data, int at, int count)
        {
            int v = 0;
            for (int k = 0; k < count; k++) v = (v << 8) | data[at + k];
            return v;
        }
    }

    public sealed class Sprite : Object
    {
        Sprite() { }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height) };
        }
    }
}
