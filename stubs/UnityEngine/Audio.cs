// Stand-in for Unity's audio: clips with a length and sources that play them for that long in real time; nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;

        float remaining;

        public bool isPlaying => remaining > 0f;

        /// <summary>
        /// A null clip plays nothing.
        /// </summary>
        public void Play()
        {
            remaining = clip != null ? clip.length : 0f;
        }

        internal void Step()
        {
            remaining -= Time.unscaledDeltaTime;
        }
    }
}
