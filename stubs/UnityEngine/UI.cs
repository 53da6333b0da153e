// Stand-in for Unity's UI graphics (UnityEngine.UI): Graphic with a colour, Text and Image. Nothing is
// drawn; the host reads the state.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        internal Color _color = Color.white;

        public Color color { get => _color; set => _color = value; }
    }

    public class Text : Graphic
    {
        public Text() { _color = new Color(50f / 255f, 50f / 255f, 50f / 255f, 1f); }

        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }

    public class Image : Graphic { }
}
