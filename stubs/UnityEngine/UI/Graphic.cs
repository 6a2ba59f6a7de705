// Stand-in for UnityEngine.UI's Graphic, Image and Text: what a UI element shows, held as data.
namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private static Material s_defaultMaterial;

        [SerializeField]
        private Material m_material;

        [field: SerializeField]
        public Color color { get; set; } = Color.white;

        public Material defaultMaterial
        {
            get { return s_defaultMaterial ?? (s_defaultMaterial = new Material(Shader.Find("UI/Default"))); }
        }

        public Material material
        {
            get { return m_material != null ? m_material : defaultMaterial; }
            set { m_material = value; }
        }
    }

    public class Image : Graphic
    {
        [field: SerializeField]
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        [field: SerializeField]
        public string text { get; set; } = "";
    }
}
