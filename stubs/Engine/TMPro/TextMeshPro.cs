// Stand-in for the TextMesh Pro plug-in (namespace TMPro): the world-space TextMeshPro and the UI
// TextMeshProUGUI components hold their text; nothing is rendered.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text { get; set; } = "";
    }

    public class TextMeshProUGUI : MonoBehaviour
    {
        public string text { get; set; } = "";
    }
}
