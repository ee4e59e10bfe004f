// Stand-in for Unity's UI components: what they hold, nothing drawn.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Button : Component { }

    public class Slider : Component
    {
        public float value;
    }
}
