/*
 * Watches the player ship's HP and calls GamePlayVoiceManager.OnCriticalDamage when a quarter of
 * total HP is lost within about two seconds of the first drop.
 */
using UnityEngine;

public class VoiceCriticalDamage : MonoBehaviour
{
    private bool mInited = false;
    private int mLastHP;
    private bool mIsTracking = false;
    private float mStartTime;
    private int mStartHP;

    private void Update()
    {
        if (!Init())
            return;

        Ship playerShip = GamePlayShipsManager.Instance.GetPlayerShip();

        // A drop opens a window that starts from the previous HP, and the loss check begins on the
        // next frame. With 1000 total HP, starting at 800 and falling to 550 inside two seconds
        // gives a loss of 250, which reaches the 250 threshold.
        if (playerShip.GetCurrentHP() < mLastHP && mIsTracking == false)
        {
            mIsTracking = true;
            mStartTime = Time.time;
            mStartHP = mLastHP;
        }
        else if (mIsTracking)
        {
            // 25% +-
            if (mStartHP - playerShip.GetCurrentHP() >= playerShip.GetTotalHP() * 0.25f)
            {
                // Either way the window closes and the baseline resets to the current HP, so the
                // next drop starts a fresh window.
                mIsTracking = false;
                mLastHP = playerShip.GetCurrentHP();
                GamePlayVoiceManager.Instance.OnCriticalDamage();
            }
            else if (Time.time - mStartTime > 2)
            {
                mIsTracking = false;
                mLastHP = playerShip.GetCurrentHP();
            }
        }
        else
        {
            // No window is open: the baseline follows the HP, also when it rises.
            mLastHP = playerShip.GetCurrentHP();
        }
    }

    private bool Init()
    {
        if (mInited)
            return true;

        Ship playerShip = GamePlayShipsManager.Instance.GetPlayerShip();
        // Returns false every frame until the player ship exists, then takes its HP as the first
        // baseline.
        if (playerShip == null)
            return false;

        mLastHP = playerShip.GetCurrentHP();
        mInited = true;
        return true;
    }
}
