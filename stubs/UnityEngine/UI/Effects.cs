// Stand-in for Unity's UI Shadow and Outline effects: keep their colour and distance; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic
        {
            get { return GetComponent<Graphic>(); }
        }
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField]
        Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

        [SerializeField]
        Vector2 m_EffectDistance = new Vector2(1f, -1f);

        [SerializeField]
        bool m_UseGraphicAlpha = true;

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            // Stored as given here; Unity clamps each axis to ±600 and marks the graphic's
            // vertices dirty.
            set { m_EffectDistance = value; }
        }

        public bool useGraphicAlpha
        {
            get { return m_UseGraphicAlpha; }
            set { m_UseGraphicAlpha = value; }
        }
    }

    public class Outline : Shadow
    {
    }
}
