// Stands in for Unity's UI and TextMeshPro components, and the rendering namespaces that src/ imports.
namespace UnityEngine.UI
{
    public class Slider : Component
    {
        public float value;
    }

    public class Image : Component
    {
        public Color color;
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component
    {
        public string text;
        public UnityEngine.Color color;
    }
}

namespace UnityEngine.Rendering
{
}

namespace UnityEngine.Experimental.Rendering
{
}
