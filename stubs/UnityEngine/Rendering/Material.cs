// Stand-in for UnityEngine.Material / Shader members (Unity engine): named float and colour properties, kept;
// a copy made with new Material(source) has its own values.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        internal Shader()
        {
        }

        public static int PropertyToID(string name)
        {
            lock (s_Ids)
            {
                int id;
                if (!s_Ids.TryGetValue(name, out id))
                {
                    id = s_Ids.Count + 1;
                    s_Ids[name] = id;
                }
                return id;
            }
        }

        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();
    }

    public partial class Material
    {
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<int, Color> m_Colors = new Dictionary<int, Color>();

        public Material(Material source)
        {
            name = source.name;
            m_Floats = new Dictionary<int, float>(source.m_Floats);
            m_Colors = new Dictionary<int, Color>(source.m_Colors);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { m_Floats[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }

        public float GetFloat(int nameID)
        {
            float v;
            return m_Floats.TryGetValue(nameID, out v) ? v : 0f;
        }

        public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
        public void SetColor(int nameID, Color value) { m_Colors[nameID] = value; }
        public Color GetColor(string name) { return GetColor(Shader.PropertyToID(name)); }

        public Color GetColor(int nameID)
        {
            Color v;
            return m_Colors.TryGetValue(nameID, out v) ? v : new Color(0f, 0f, 0f, 0f);
        }
    }

    // Per-renderer overrides of material properties.
    public sealed partial class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, float> Floats = new Dictionary<int, float>();
        internal readonly Dictionary<int, Color> Colors = new Dictionary<int, Color>();

        public void SetFloat(string name, float value) { Floats[Shader.PropertyToID(name)] = value; }
        public void SetColor(string name, Color value) { Colors[Shader.PropertyToID(name)] = value; }

        public float GetFloat(string name)
        {
            float v;
            return Floats.TryGetValue(Shader.PropertyToID(name), out v) ? v : 0f;
        }

        public Color GetColor(string name)
        {
            Color v;
            return Colors.TryGetValue(Shader.PropertyToID(name), out v) ? v : new Color(0f, 0f, 0f, 0f);
        }

        public void Clear()
        {
            Floats.Clear();
            Colors.Clear();
        }

        internal void CopyFrom(MaterialPropertyBlock other)
        {
            Clear();
            foreach (var kv in other.Floats) Floats[kv.Key] = kv.Value;
            foreach (var kv in other.Colors) Colors[kv.Key] = kv.Value;
        }
    }
}
