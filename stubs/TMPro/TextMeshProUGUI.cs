// Stand-in for the TextMesh Pro package (TMPro): a UI text that keeps its string, colour and alignment.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft = 257, Center = 514 }

    public class TextMeshProUGUI : Graphic
    {
        public string text = "";
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;

        public float alpha
        {
            get { return color.a; }
            set { color.a = value; }
        }
    }
}
