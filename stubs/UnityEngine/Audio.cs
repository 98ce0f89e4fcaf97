// Stand-in for Unity's AudioSource and AudioClip (engine core), written from their callers in src/. Nothing is heard.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Its time advances with each frame while playing, wrapping around when looped.</summary>
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        [System.NonSerialized]
        public float time;

        public bool isPlaying { get; private set; }
        internal static readonly System.Collections.Generic.List<AudioSource> s_Sources = new System.Collections.Generic.List<AudioSource>();

        public AudioSource()
        {
            s_Sources.Add(this);
        }

        public void Play()
        {
            isPlaying = true;
            time = 0;
        }

        /// <summary>
        /// Does nothing here; Unity plays the clip once at volume times volumeScale, alongside
        /// anything already playing.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot, float volumeScale = 1)
        {
        }

        internal void Advance(float dt)
        {
            if (!isPlaying || !isActiveAndEnabled)
            {
                return;
            }
            time += dt * pitch;
            float length = clip == null ? 0 : clip.length;
            if (time >= length)
            {
                if (loop && length > 0)
                {
                    time %= length;
                }
                else
                {
                    isPlaying = false;
                    time = 0;
                }
            }
        }
    }
}
