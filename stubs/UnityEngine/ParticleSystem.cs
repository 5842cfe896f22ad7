// Stand-in for Unity's ParticleSystem: keeps whether it plays; nothing is emitted or drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool m_Playing;
        bool m_Paused;

        public bool isPlaying { get { return m_Playing && !m_Paused; } }
        public bool isPaused { get { return m_Paused; } }
        public bool isStopped { get { return !m_Playing; } }

        // Stand-in only: how many times Play was called.
        public int playCount { get; private set; }

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            m_Playing = true;
            m_Paused = false;
            playCount++;
            if (withChildren)
            {
                foreach (ParticleSystem child in ChildSystems())
                {
                    child.Play(false);
                }
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            m_Playing = false;
            m_Paused = false;
            if (withChildren)
            {
                foreach (ParticleSystem child in ChildSystems())
                {
                    child.Stop(false);
                }
            }
        }

        public void Pause()
        {
            if (m_Playing)
            {
                m_Paused = true;
            }
        }

        /// <summary>
        /// Clear does nothing in this stub, since no particles exist; in Unity it removes every
        /// live particle of the system.
        /// </summary>
        public void Clear()
        {
        }

        ParticleSystem[] ChildSystems()
        {
            ParticleSystem[] all = GetComponentsInChildren<ParticleSystem>(true);
            return System.Array.FindAll(all, p => p != this);
        }
    }
}
