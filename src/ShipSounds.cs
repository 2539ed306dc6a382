using UnityEngine;

/// <summary>
/// A ship's own sounds: the ricochet one-shot and the looping flak fire.
/// </summary>
public class ShipSounds : MonoBehaviour
{
    [SerializeField] private AudioSource mRicochet;
    [SerializeField] private AudioSource mFlakFire;

    public void OnRicochet()
    {
        mRicochet.Play();
    }

    public void SetFlakFireEnable(bool enable)
    {
        if (enable && !mFlakFire.isPlaying)
        {
            mFlakFire.Play();
        }
        else if (!enable && mFlakFire.isPlaying)
        {
            mFlakFire.Stop();
        }
    }
}
