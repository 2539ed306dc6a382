// Unity engine stand-in: AudioClip and AudioSource (data only, nothing is heard).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float mLength;

        public float length { get { return mLength; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { mName = name, mLength = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        internal AudioClip mClip;
        internal bool mLoop;
        internal float mVolume = 1;
        internal float mPitch = 1;
        internal bool mPlayOnAwake = true;
        [System.NonSerialized] private float mPlayUntil = -1;
        [System.NonSerialized] private AudioClip mLastOneShot;

        public AudioClip clip { get { return mClip; } set { mClip = value; } }
        public bool loop { get { return mLoop; } set { mLoop = value; } }
        public float volume { get { return mVolume; } set { mVolume = Mathf.Clamp01(value); } }
        public float pitch { get { return mPitch; } set { mPitch = value; } }
        public bool playOnAwake { get { return mPlayOnAwake; } set { mPlayOnAwake = value; } }
        public bool isPlaying { get { return mPlayUntil >= 0 && (mLoop || Time.time < mPlayUntil); } }
        public AudioClip lastPlayedOneShot { get { return mLastOneShot; } }

        public void Play()
        {
            mPlayUntil = mClip == null ? -1 : Time.time + mClip.length;
        }

        public void Stop() { mPlayUntil = -1; }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1) { mLastOneShot = clip; }
    }
}
