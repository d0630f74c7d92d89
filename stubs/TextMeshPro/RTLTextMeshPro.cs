// Stand-in for RTLTMPro (right-to-left TextMeshPro): nothing is reshaped headless, so the original text
// is the text itself.
using TMPro;

namespace RTLTMPro
{
    public class RTLTextMeshPro : TextMeshProUGUI
    {
        public string OriginalText
        {
            get { return text; }
        }
    }

    public class RTLTextMeshPro3D : TextMeshPro
    {
    }
}
