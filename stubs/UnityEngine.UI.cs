// Stand-in for Unity's UI and audio mixer types: plain state that the host reads, no drawing or sound.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public Sprite sprite;
        public Color color;
        public float fillAmount = 1;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }
}
