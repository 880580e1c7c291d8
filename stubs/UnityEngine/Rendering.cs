// Stand-in for the game engine's renderer (UnityEngine), which is not rebuilt: cameras draw nothing
// but their background colour into their target texture; textures keep plain pixels and encode real
// PNG bytes through StbImageWriteSharp.
using System.IO;
using StbImageWriteSharp;

namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    public enum TextureFormat
    {
        RGB24 = 3
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        /// <summary>Stand-in only: the rendered pixels, bottom row first.</summary>
        public readonly Color[] pixels;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }
    }

    public class Texture2D : Texture
    {
        private readonly Color[] _pixels;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width;
            this.height = height;
            _pixels = new Color[width * height];
        }

        /// <summary>Copies a block of the active render texture to destX, destY of this texture.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            if (from == null)
            {
                return;
            }
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, tx = destX + x, ty = destY + y;
                    if (sx < from.width && sy < from.height && tx < width && ty < height)
                    {
                        _pixels[ty * width + tx] = from.pixels[sy * from.width + sx];
                    }
                }
            }
        }

        public void Apply(bool updateMipmaps)
        {
        }

        /// <summary>Stand-in only: the pixels as RGB bytes, top row first, as image files hold them.</summary>
        internal byte[] _GetRGBTopRowFirst()
        {
            byte[] data = new byte[width * height * 3];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Color c = _pixels[(height - 1 - y) * width + x];
                    int i = (y * width + x) * 3;
                    data[i] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.r) * 255);
                    data[i + 1] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.g) * 255);
                    data[i + 2] = (byte)Mathf.RoundToInt(Mathf.Clamp01(c.b) * 255);
                }
            }
            return data;
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream stream = new MemoryStream();
            new ImageWriter().WritePng(_GetRGBTopRowFirst(), width, height, ColorComponents.RedGreenBlue, stream);
            return stream.ToArray();
        }
    }

    public class Camera : Behaviour
    {
        private Rect _rect = new Rect(0, 0, 1, 1);

        public RenderTexture targetTexture { get; set; }
        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }

        public Camera()
        {
            backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
            clearFlags = CameraClearFlags.Skybox;
        }

        /// <summary>The viewport, as parts of the screen or target texture.</summary>
        public Rect rect
        {
            get { return _rect; }
            set { _rect = value; }
        }

        /// <summary>The viewport in pixels of the target texture, or of the screen when there is none.</summary>
        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(_rect.x * w, _rect.y * h, _rect.width * w, _rect.height * h);
            }
            set
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                _rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        /// <summary>Nothing of the scene is drawn: the target texture is filled with the background colour.</summary>
        public void Render()
        {
            if (targetTexture != null)
            {
                for (int i = 0; i < targetTexture.pixels.Length; i++)
                {
                    targetTexture.pixels[i] = backgroundColor;
                }
            }
        }

        public void ResetAspect()
        {
        }

        internal override void _CopyEngineState(Component original)
        {
            base._CopyEngineState(original);
            Camera source = (Camera)original;
            _rect = source._rect;
            targetTexture = source.targetTexture;
            backgroundColor = source.backgroundColor;
            clearFlags = source.clearFlags;
        }
    }
}
