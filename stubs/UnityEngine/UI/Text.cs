// Stand-in for UnityEngine.UI.Text (Unity UI): a label's string. Serialized as m_Text.
namespace UnityEngine.UI
{
    public partial class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }
}
