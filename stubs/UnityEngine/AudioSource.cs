// Stand-in for the Unity engine: AudioSource (plays nothing; logs one line of what it would play)
using StandIn;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;

        bool m_Playing;
        int m_PlayFrame = -1;

        /// <summary>A looping source plays until Stop; a one-shot only during the frame it started.</summary>
        public bool isPlaying { get { return m_Playing && (loop || m_PlayFrame == Time.frameCount); } }

        public void Play()
        {
            m_Playing = true;
            m_PlayFrame = Time.frameCount;
            Report(clip, volume);
        }

        public void Stop() { m_Playing = false; }

        public void PlayOneShot(AudioClip p_clip) { PlayOneShot(p_clip, 1f); }
        public void PlayOneShot(AudioClip p_clip, float volumeScale) { Report(p_clip, volume * volumeScale); }

        public static void PlayClipAtPoint(AudioClip p_clip, Vector3 position, float p_volume) { Report(p_clip, p_volume); }

        static void Report(AudioClip p_clip, float p_volume)
        {
            Engine.Write("Audio: " + (p_clip == null ? "(no clip)" : p_clip.name) + " volume " + p_volume.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture), false);
        }
    }
}
