// Stand-in for TextMesh Pro's TMP_Text and TextMeshProUGUI, written from their callers in src/.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>The text is kept as given, rich-text tags included, as TMP's text property returns it.</summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string m_text = string.Empty;

        public virtual string text
        {
            get { return m_text; }
            set
            {
                if (m_text != (value ?? string.Empty))
                {
                    m_text = value ?? string.Empty;
                    SetVerticesDirty();
                }
            }
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}
