// Stand-in for UnityEngine.Renderer / MeshRenderer / SkinnedMeshRenderer / SpriteRenderer (Unity engine): the values
// the game sets are kept, nothing is drawn. Reading `material` makes this renderer's own copy of the shared material
// the first time, as Unity does (of a blank material when none is set).
// Serialized as m_Enabled, m_SharedMaterial, m_SortingOrder, m_Sprite and m_Color (sprite renderer).
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_SharedMaterial;
        [SerializeField] int m_SortingOrder;
        [NonSerialized] bool m_OwnsMaterial;
        readonly MaterialPropertyBlock m_Block = new MaterialPropertyBlock();

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; m_OwnsMaterial = false; }
        }

        public Material material
        {
            get
            {
                if (!m_OwnsMaterial)
                {
                    // Missing art is a blank placeholder.
                    Material shared = m_SharedMaterial ?? (Material)BlankAssets.Create(typeof(Material), "Default-Material");
                    m_SharedMaterial = new Material(shared) { name = shared.name + " (Instance)" };
                    m_OwnsMaterial = true;
                }
                return m_SharedMaterial;
            }
            set { sharedMaterial = value; }
        }

        public int sortingOrder
        {
            get { return m_SortingOrder; }
            set { m_SortingOrder = value; }
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.CopyFrom(m_Block);
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            if (properties == null) m_Block.Clear();
            else m_Block.CopyFrom(properties);
        }
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
        readonly Dictionary<int, float> m_BlendShapeWeights = new Dictionary<int, float>();

        public void SetBlendShapeWeight(int index, float value)
        {
            m_BlendShapeWeights[index] = value;
        }

        public float GetBlendShapeWeight(int index)
        {
            float v;
            return m_BlendShapeWeights.TryGetValue(index, out v) ? v : 0f;
        }
    }

    public sealed partial class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }
    }
}
