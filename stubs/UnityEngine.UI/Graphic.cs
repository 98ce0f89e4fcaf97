// Stand-in for Unity's UI graphics (Graphic, MaskableGraphic, Image, Text, VertexHelper, LayoutRebuilder), written from its callers in src/.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>Keeps its colour and material; nothing is drawn, so the dirty calls and the mesh have nothing to rebuild.</summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private Material m_Material;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color != value)
                {
                    m_Color = value;
                    SetVerticesDirty();
                }
            }
        }

        public virtual Material material
        {
            get { return m_Material; }
            set
            {
                if (m_Material != value)
                {
                    m_Material = value;
                    SetMaterialDirty();
                }
            }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetMaterialDirty()
        {
        }

        public virtual void SetVerticesDirty()
        {
        }

        /// <summary>
        /// This only clears the helper, whereas Unity's Graphic adds a quad that covers the rect in
        /// the graphic's colour.
        /// </summary>
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class VertexHelper
    {
        /// <summary>
        /// This does nothing because the helper stores no vertices, unlike Unity's VertexHelper,
        /// which empties its vertex and index lists.
        /// </summary>
        public void Clear()
        {
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private float m_FillAmount = 1;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (m_Sprite != value)
                {
                    m_Sprite = value;
                    SetVerticesDirty();
                }
            }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set
            {
                if (m_FillAmount != Mathf.Clamp01(value))
                {
                    m_FillAmount = Mathf.Clamp01(value);
                    SetVerticesDirty();
                }
            }
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] private string m_Text = string.Empty;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                if (m_Text != (value ?? string.Empty))
                {
                    m_Text = value ?? string.Empty;
                    SetVerticesDirty();
                }
            }
        }
    }

    public class LayoutRebuilder
    {
        /// <summary>Nothing is laid out here: sizes are what the code or the host set.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
