// Stand-in for Unity's UI Text: keeps the string and its style; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField]
        string m_Text = string.Empty;

        [SerializeField]
        int m_FontSize = 14;

        [SerializeField]
        FontStyle m_FontStyle = FontStyle.Normal;

        [SerializeField]
        TextAnchor m_Alignment = TextAnchor.UpperLeft;

        public virtual string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set { m_FontSize = value; }
        }

        public FontStyle fontStyle
        {
            get { return m_FontStyle; }
            set { m_FontStyle = value; }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set { m_Alignment = value; }
        }

        public override string ToString()
        {
            // Unity's Text inherits Object's ToString, which gives the name and type; this stub
            // shows the string instead.
            return name + " (Text: \"" + m_Text + "\")";
        }
    }
}
