// Stand-in for Unity's AudioSource and AudioClip: keep what would play (clip, playing, mute, volume); nothing is heard.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // Stand-in only: a named clip of a given length in seconds (Unity makes clips from assets).
        public AudioClip()
        {
        }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }

        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public bool playOnAwake = true;
        public float pitch = 1f;

        float m_Volume = 1f;
        bool m_Playing;
        bool m_Paused;
        float m_StartedAt;

        public float volume
        {
            get { return m_Volume; }
            set { m_Volume = Mathf.Clamp01(value); }
        }

        // Playing from Play until Stop, Pause, or the end of a clip that does not loop (when the clip
        // has a length).
        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused)
                {
                    return false;
                }
                if (!loop && clip != null && clip.length > 0f && Time.time - m_StartedAt >= clip.length)
                {
                    m_Playing = false;
                }
                return m_Playing;
            }
        }

        public float time
        {
            get { return m_Playing ? Time.time - m_StartedAt : 0f; }
        }

        // Stand-in only: the clip last passed to PlayOneShot, and how many one-shots were played.
        public AudioClip lastOneShot { get; private set; }
        public int oneShotCount { get; private set; }

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            m_Playing = clip != null;
            m_Paused = false;
            m_StartedAt = Time.time;
        }

        public void Play(ulong delay)
        {
            Play();
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (m_Playing)
            {
                m_Paused = true;
            }
        }

        public void UnPause()
        {
            m_Paused = false;
        }

        public void PlayOneShot(AudioClip clip)
        {
            PlayOneShot(clip, 1f);
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null)
            {
                return;
            }
            lastOneShot = clip;
            oneShotCount++;
        }
    }
}
