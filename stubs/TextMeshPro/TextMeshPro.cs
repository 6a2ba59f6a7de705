// Stand-in for TextMeshPro (TMPro): the UI and world text components, held as data.
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Text : MonoBehaviour
    {
        [field: SerializeField]
        public string text { get; set; } = "";

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
        [field: SerializeField]
        public Material fontSharedMaterial { get; set; }
    }
}
