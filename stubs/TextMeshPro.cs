// Stand-in for TextMeshPro (TMPro): a text component with its text and colour, no rendering.
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text = "";
        public Color color = Color.white;
    }
}
