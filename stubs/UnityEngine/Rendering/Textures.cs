// Stand-in for UnityEngine.Texture / Texture2D / RenderTexture / Sprite members (Unity engine): sizes and formats are
// kept (formats are accepted); nothing renders headless, so there are no pixels to read or store.
namespace UnityEngine
{
    /// <summary>
    /// In this stub textureFormat and mipChain are dropped, while Unity's Texture2D keeps both as
    /// its format and mipmap chain.
    /// </summary>
    public enum TextureFormat
    {
        ARGB32 = 5
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0
    }

    public enum RenderTextureReadWrite
    {
        Default = 0
    }

    public partial class Texture
    {
        internal int m_Width;
        internal int m_Height;

        public virtual int width { get { return m_Width; } }
        public virtual int height { get { return m_Height; } }
    }

    public partial class Texture2D
    {
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_Width = width;
            m_Height = height;
        }

        // Copies the given region of RenderTexture.active (or the screen) to (destX, destY) of this texture.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            RenderTexture from = RenderTexture.active;
            int srcW = from != null ? from.width : Screen.width;
            int srcH = from != null ? from.height : Screen.height;
            if (source.xMin < 0 || source.yMin < 0 || source.xMax > srcW || source.yMax > srcH
                || destX < 0 || destY < 0 || destX + source.width > width || destY + source.height > height)
            {
                Debug.LogError("Trying to read pixel out of bounds");
            }
        }

        public void Apply()
        {
        }
    }

    public partial class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }

        /// <summary>
        /// depth, format and readWrite are ignored here, while Unity uses them for the depth buffer
        /// and colour format.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format, RenderTextureReadWrite readWrite)
        {
            m_Width = width;
            m_Height = height;
        }

        public Rendering.TextureDimension dimension { get; set; } = Rendering.TextureDimension.Tex2D;
    }

    public partial class Sprite
    {
        Texture2D m_Texture;
        Rect m_Rect;

        /// <summary>
        /// The pivot is ignored in this stub, while Unity stores it as the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { m_Texture = texture, m_Rect = rect, name = "" };
        }

        public Texture2D texture { get { return m_Texture; } }
        public Rect rect { get { return m_Rect; } }
    }
}

namespace UnityEngine.Rendering
{
    public enum TextureDimension
    {
        Tex2D = 2
    }
}
