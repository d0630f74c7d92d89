// Stand-in for SeganX's LocalText (SeganX): a label component that shows the text it is given in the
// UI Text on its GameObject.
using UnityEngine.UI;

namespace SeganX
{
    public class LocalText : Base
    {
        public void SetText(string text)
        {
            GetComponent<Text>().text = text;
        }
    }
}
