// Unity engine stand-in: AudioClip and AudioSource (data only, nothing is heard).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float mLength;

        public float length { get { return mLength; } }
    }

    public class AudioSource : Behaviour
    {
        internal AudioClip mClip;
        internal bool mLoop;
        internal float mVolume = 1;
        [System.NonSerialized] private float mPlayUntil = -1;

        public AudioClip clip { get { return mClip; } set { mClip = value; } }
        public bool loop { get { return mLoop; } set { mLoop = value; } }
        public float volume { get { return mVolume; } set { mVolume = Mathf.Clamp01(value); } }
        public bool isPlaying { get { return mPlayUntil >= 0 && (mLoop || Time.time < mPlayUntil); } }

        public void Play()
        {
            mPlayUntil = mClip == null ? -1 : Time.time + mClip.length;
        }

        public void Stop() { mPlayUntil = -1; }

        /// <summary>
        /// Ignores clip and volumeScale; Unity plays the clip once, with its volume scaled by
        /// volumeScale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { }
    }
}
