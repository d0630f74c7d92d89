// Stand-in for TextMeshPro (TMPro): text components that keep their text and font settings as plain values.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        private string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public float fontSize { get; set; } = 36;

        public bool enableCulling { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    /// <summary>The 3D (renderer-based) text.</summary>
    public class TextMeshPro : TMP_Text
    {
    }
}
