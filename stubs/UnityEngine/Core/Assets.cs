// Stand-in for the asset types of the Unity engine (Sprite, Texture, Texture2D, Material, AudioClip,
// Mesh, TextAsset): here only what the object model needs - a blank instance as a placeholder for
// missing art, and TextAsset's text. Rendering members live in other partial files.
using System.Runtime.Serialization;
using System.Text;

namespace UnityEngine
{
    public partial class Sprite : Object
    {
        internal Sprite() { }
    }

    public partial class Texture : Object
    {
        protected Texture() { }
    }

    public partial class Texture2D : Texture
    {
        internal Texture2D() { }
    }

    public partial class Material : Object
    {
        internal Material() { }
    }

    public partial class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public partial class Mesh : Object
    {
        public Mesh() { }
    }

    public partial class TextAsset : Object
    {
        byte[] _bytes;

        public TextAsset() : this("") { }

        public TextAsset(string text)
        {
            _bytes = Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] bytes)
        {
            _bytes = bytes;
        }

        public string text
        {
            get
            {
                // Skip a UTF-8 byte order mark, as Unity does.
                int start = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(_bytes, start, _bytes.Length - start);
            }
        }

        public byte[] bytes { get { return (byte[])_bytes.Clone(); } }

        public override string ToString() { return text; }
    }

    internal static class BlankAssets
    {
        // A blank Sprite/Texture/Texture2D/Material/AudioClip/Mesh for a missing reference.
        internal static bool IsBlankable(Type t)
        {
            return t == typeof(Sprite) || t == typeof(Texture) || t == typeof(Texture2D)
                || t == typeof(Material) || t == typeof(AudioClip) || t == typeof(Mesh);
        }

        internal static Object Create(Type t, string name)
        {
            if (t == typeof(Texture)) t = typeof(Texture2D);
            var o = Construct(t);
            o.name = name;
            return o;
        }

        // Uses the parameterless constructor (any visibility); without one, an uninitialized object.
        internal static Object Construct(Type t)
        {
            var ctor = t.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public
                | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor != null) return (Object)ctor.Invoke(null);
            var o = (Object)FormatterServices.GetUninitializedObject(t);
            o.AssignId();
            o.name = "";
            return o;
        }
    }
}
