// Stand-in for the Unity engine: AudioSource and AudioListener, state holders with no sound.
// A playing source counts as playing (isPlaying) for its clip's length in game time
// (Time.time), for ever when looping; a clip of unknown length (0) ends at once, so code that
// waits for a voice to finish goes on.
namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's AudioSource with no sound: play, pause and stop only move timers on
    /// Time.time, and isPlaying and time follow from that state and the clip's length.
    /// </summary>
    public class AudioSource : Behaviour
    {
        bool m_Playing;
        bool m_Paused;
        float m_StartTime;
        float m_PausedAt;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }

        float Elapsed { get { return m_Paused ? m_PausedAt : Time.time - m_StartTime; } }

        public float time
        {
            get
            {
                if (!m_Playing && !m_Paused) return 0f;
                float len = clip != null ? clip.length : 0f;
                float e = Elapsed;
                if (loop && len > 0f) return e % len;
                return len > 0f ? System.Math.Min(e, len) : 0f;
            }
            set
            {
                if (m_Paused) m_PausedAt = value;
                else m_StartTime = Time.time - value;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!m_Playing || m_Paused || clip == null) return false;
                if (loop) return true;
                if (Elapsed < clip.length) return true;
                m_Playing = false;
                return false;
            }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_StartTime = Time.time;
        }

        /// <summary>
        /// The delay is ignored here and play starts at once, while Unity waits that many samples.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void PlayDelayed(float delay) { Play(); m_StartTime += delay; }

        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
        }

        public void Pause()
        {
            if (!m_Playing || m_Paused) return;
            m_PausedAt = Elapsed;
            m_Paused = true;
        }

        public void UnPause()
        {
            if (!m_Paused) return;
            m_Paused = false;
            m_StartTime = Time.time - m_PausedAt;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume) { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
