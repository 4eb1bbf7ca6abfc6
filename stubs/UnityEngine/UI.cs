// Stand-in for UnityEngine.UI: Image, Mask, Slider, Toggle and Dropdown only hold their values.
namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Mask : Behaviour
    {
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Toggle : Behaviour
    {
        public bool isOn;
    }

    public class Dropdown : Behaviour
    {
    }
}
