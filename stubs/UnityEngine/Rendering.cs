// Stand-in for the engine: cameras, shaders, materials, renderers, textures, sprites and gizmos (nothing is drawn).
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private bool m_orthographic = true;
        [SerializeField] private float m_orthographicSize = 5f;
        [SerializeField] private Color m_backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] private RenderTexture m_targetTexture;

        public bool orthographic
        {
            get { return m_orthographic; }
            set { m_orthographic = value; }
        }

        public float orthographicSize
        {
            get { return m_orthographicSize; }
            set { m_orthographicSize = value; }
        }

        public Color backgroundColor
        {
            get { return m_backgroundColor; }
            set { m_backgroundColor = value; }
        }

        public RenderTexture targetTexture
        {
            get { return m_targetTexture; }
            set { m_targetTexture = value; }
        }

        public int pixelWidth
        {
            get { return m_targetTexture != null ? m_targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return m_targetTexture != null ? m_targetTexture.height : Screen.height; }
        }

        public float aspect
        {
            get { return (float)pixelWidth / pixelHeight; }
        }

        /// <summary>Nothing is drawn, so there is nothing to replace.</summary>
        public void SetReplacementShader(Shader shader, string replacementTag)
        {
        }

        /// <summary>
        /// For an orthographic camera: the screen point's x, y mapped across the camera's view, z the
        /// distance along the camera's forward.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // This always maps as an orthographic view, whatever `orthographic` holds, and ignores
            // the camera's viewport rect; Unity projects through the perspective frustum when the
            // camera is not orthographic.
            float height = 2f * m_orthographicSize;
            float x = (position.x / pixelWidth - 0.5f) * height * aspect;
            float y = (position.y / pixelHeight - 0.5f) * height;
            Transform t = transform;
            return t.position + t.right * x + t.up * y + t.forward * position.z;
        }
    }

    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        /// <summary>Every name is found: the same shader object for the same name.</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            // An unknown name gets a new, empty shader stored under that name, unlike Unity, which
            // returns null for a shader it cannot find.
            if (!s_shaders.TryGetValue(name, out shader))
            {
                shader = new Shader();
                shader.name = name;
                s_shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        private Shader m_shader;
        private Dictionary<string, float> m_floats = new Dictionary<string, float>();
        private Dictionary<string, Color> m_colors = new Dictionary<string, Color>();
        private Texture m_mainTexture;
        private Vector2 m_mainTextureOffset;

        public Material(Shader shader)
        {
            m_shader = shader;
            m_colors["_Color"] = Color.white;
        }

        public Material(Material source)
        {
            name = source.name;
            m_shader = source.m_shader;
            m_floats = new Dictionary<string, float>(source.m_floats);
            m_colors = new Dictionary<string, Color>(source.m_colors);
            m_mainTexture = source.m_mainTexture;
            m_mainTextureOffset = source.m_mainTextureOffset;
        }

        public Shader shader
        {
            get { return m_shader; }
            set { m_shader = value; }
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { return m_mainTexture; }
            set { m_mainTexture = value; }
        }

        public Vector2 mainTextureOffset
        {
            get { return m_mainTextureOffset; }
            set { m_mainTextureOffset = value; }
        }

        public void SetFloat(string name, float value) { m_floats[name] = value; }
        public void SetColor(string name, Color value) { m_colors[name] = value; }

        public float GetFloat(string name)
        {
            float value;
            return m_floats.TryGetValue(name, out value) ? value : 0f;
        }

        public Color GetColor(string name)
        {
            Color value;
            return m_colors.TryGetValue(name, out value) ? value : Color.clear;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_enabled = true;
        [SerializeField] private Material m_sharedMaterial;
        private bool m_ownsMaterial;

        public bool enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_sharedMaterial; }
            set
            {
                m_sharedMaterial = value;
                m_ownsMaterial = false;
            }
        }

        /// <summary>The first read makes this renderer's own copy of the shared material.</summary>
        public Material material
        {
            get
            {
                if (!m_ownsMaterial)
                {
                    Material copy = m_sharedMaterial != null ? new Material(m_sharedMaterial) : new Material(Shader.Find("Standard"));
                    copy.name = (m_sharedMaterial != null ? m_sharedMaterial.name : "Default-Material") + " (Instance)";
                    m_sharedMaterial = copy;
                    m_ownsMaterial = true;
                }
                return m_sharedMaterial;
            }
            set
            {
                m_sharedMaterial = value;
                m_ownsMaterial = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_sprite;
        [SerializeField] private Color m_color = Color.white;

        public Sprite sprite
        {
            get { return m_sprite; }
            set { m_sprite = value; }
        }

        public Color color
        {
            get { return m_color; }
            set { m_color = value; }
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private float m_startWidth = 1f;
        [SerializeField] private float m_endWidth = 1f;
        [SerializeField] private Vector3[] m_positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public float startWidth
        {
            get { return m_startWidth; }
            set { m_startWidth = value; }
        }

        public float endWidth
        {
            get { return m_endWidth; }
            set { m_endWidth = value; }
        }

        public int numPositions
        {
            get { return m_positions.Length; }
            set { System.Array.Resize(ref m_positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_positions[index]; }
    }

    public class Texture : Object
    {
        private int m_width;
        private int m_height;
        internal Color[] m_pixels;

        internal Texture(int width, int height)
        {
            m_width = width;
            m_height = height;
            m_pixels = new Color[width * height];
        }

        public int width
        {
            get { return m_width; }
        }

        public int height
        {
            get { return m_height; }
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>The render target that ReadPixels reads from.</summary>
        public static RenderTexture active { get; set; }

        /// <summary>Holds a pixel buffer, initially clear; nothing draws into it.</summary>
        public RenderTexture(int width, int height, int depth) : base(width, height)
        {
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height)
        {
        }

        /// <summary>
        /// A coordinate outside the texture indexes past the pixel array here and throws; Unity's
        /// GetPixel clamps or repeats it according to the texture's wrap mode.
        /// </summary>
        public Color GetPixel(int x, int y) { return m_pixels[y * width + x]; }
        public void SetPixel(int x, int y, Color color) { m_pixels[y * width + x] = color; }

        /// <summary>Copies the rectangle of RenderTexture.active (origin bottom-left) to (destX, destY).</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            if (from == null)
            {
                // With no active render texture nothing is copied, unlike Unity, which then reads
                // from the screen.
                return;
            }
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x;
                    int sy = (int)source.y + y;
                    int dx = destX + x;
                    int dy = destY + y;
                    if (sx >= 0 && sy >= 0 && sx < from.width && sy < from.height && dx >= 0 && dy >= 0 && dx < width && dy < height)
                    {
                        m_pixels[dy * width + dx] = from.m_pixels[sy * from.width + sx];
                    }
                }
            }
        }

        /// <summary>
        /// The pixels are already in the array that GetPixel and EncodeToPNG read, so there is
        /// nothing to upload, unlike Unity, which copies the changes to the GPU here.
        /// </summary>
        public void Apply()
        {
        }

        /// <summary>A real PNG of the pixels: RGBA8, rows top first, zlib-compressed.</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + width * 4];
                for (int y = height - 1; y >= 0; y--)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color c = m_pixels[y * width + x];
                        row[1 + x * 4] = ToByte(c.r);
                        row[2 + x * 4] = ToByte(c.g);
                        row[3 + x * 4] = ToByte(c.b);
                        row[4 + x * 4] = ToByte(c.a);
                    }
                    zlib.Write(row, 0, row.Length);
                }
            }
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", raw.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        private static byte ToByte(float value)
        {
            return (byte)Mathf.Round(Mathf.Clamp01(value) * 255f);
        }

        private static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }

        private static void WriteChunk(Stream stream, string type, byte[] data)
        {
            byte[] bytes = new byte[12 + data.Length];
            WriteInt(bytes, 0, data.Length);
            Encoding.ASCII.GetBytes(type).CopyTo(bytes, 4);
            data.CopyTo(bytes, 8);
            WriteInt(bytes, 8 + data.Length, (int)Crc32.Compute(bytes, 4, 4 + data.Length));
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    public class Sprite : Object
    {
        private Texture2D m_texture;
        private Rect m_rect;
        private Vector2 m_pivot;
        private float m_pixelsPerUnit;

        public Texture2D texture { get { return m_texture; } }
        public Rect rect { get { return m_rect; } }
        /// <summary>In pixels from the rect's bottom-left.</summary>
        public Vector2 pivot { get { return m_pivot; } }
        public float pixelsPerUnit { get { return m_pixelsPerUnit; } }

        /// <summary>The pivot is given normalised (0..1) over the rect.</summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite sprite = new Sprite();
            sprite.m_texture = texture;
            sprite.m_rect = rect;
            sprite.m_pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            sprite.m_pixelsPerUnit = pixelsPerUnit;
            return sprite;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Editor drawing: does nothing.</summary>
    public static class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    /// <summary>CRC-32 (the PNG and zlib polynomial).</summary>
    internal static class Crc32
    {
        private static uint[] s_table;

        internal static uint Compute(byte[] data)
        {
            return Compute(data, 0, data.Length);
        }

        internal static uint Compute(byte[] data, int offset, int count)
        {
            if (s_table == null)
            {
                uint[] table = new uint[256];
                for (uint n = 0; n < 256; n++)
                {
                    uint c = n;
                    for (int k = 0; k < 8; k++)
                    {
                        c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    }
                    table[n] = c;
                }
                s_table = table;
            }
            uint crc = 0xFFFFFFFFu;
            for (int i = offset; i < offset + count; i++)
            {
                crc = s_table[(crc ^ data[i]) & 0xFF] ^ (crc >> 8);
            }
            return crc ^ 0xFFFFFFFFu;
        }
    }
}
