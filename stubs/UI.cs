// Stand-in for Unity's UI package (UnityEngine.UI) and TextMeshPro (TMPro), which are not to be had here:
// only the members that src/, host/ and the tests call. Nothing is drawn; the host prints the values.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
        public int fontSize;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text;
        public UnityEngine.Color color;
    }

    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
