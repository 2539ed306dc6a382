using UnityEngine;

/// <summary>
/// Non-positional audio: looping music, one-shot SFX at the settings' SFX volume, and voice lines (a new line replaces the last).
/// Created on first use as a GameObject kept across scenes.
/// </summary>
public class Sound2DManager : MonoBehaviour
{
    private static Sound2DManager sInstance;

    private AudioSource mMusic;
    private AudioSource mSFX;
    private AudioSource mVoice;

    public static Sound2DManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                GameObject gameObject = new GameObject(typeof(Sound2DManager).Name);
                DontDestroyOnLoad(gameObject);
                sInstance = gameObject.AddComponent<Sound2DManager>();
                sInstance.mMusic = gameObject.AddComponent<AudioSource>();
                sInstance.mMusic.loop = true;
                sInstance.mSFX = gameObject.AddComponent<AudioSource>();
                sInstance.mVoice = gameObject.AddComponent<AudioSource>();
            }
            return sInstance;
        }
    }

    public void PlayMusic(AudioClip clip)
    {
        mMusic.clip = clip;
        mMusic.Play();
    }

    public void StopMusic()
    {
        mMusic.Stop();
    }

    public void PlaySFX(AudioClip clip)
    {
        mSFX.volume = GameData.Instance.GetSettings().CurrentSFXVolume();
        mSFX.PlayOneShot(clip);
    }

    public void PlayVoice(AudioClip clip)
    {
        mVoice.clip = clip;
        mVoice.Play();
    }
}
