/*
 * Blinks a warning panel with a sound for three seconds after friendly fire, and fades it out once
 * the battle is no longer running.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayFriendlyFireWarning : MonoBehaviour 
{
    private static GamePlayFriendlyFireWarning sInstance;

    [SerializeField]
    private CanvasGroup mContent;
	[SerializeField]
	private AudioClip mWarningSound;

    /// <summary>
    /// Starting far in the past keeps the panel hidden and lets the first call pass the two-second
    /// gate.
    /// </summary>
    private float mLastFriendlyFire = -99.0f;
 
    public static GamePlayFriendlyFireWarning Instance
    {
        get
        {
            return sInstance;
        }
    }

    private void Awake()
    {
        sInstance = this;
    }

    private void Update()
    {
        if (!GamePlayStateMethods.BattleGoesOn(GamePlaySceneController.Instance.GetGamePlayState()))
        {
            if (mContent.alpha > 0.0f)
            {
                mContent.alpha -= Time.deltaTime * 4.0f;
            }

            return;
        }

        float subtitlePercent = (Time.time - mLastFriendlyFire) / 3.0f;

        if (subtitlePercent >= 1.0f)
        {
            if (mContent.alpha > 0.0f)
            {
                mContent.alpha = 0.0f;
            }
        }
        else
        {
            // The absolute sine of percent times five pi makes five blinks over three seconds. At
            // 0.1 alpha peaks at 1, and at 0.2 it is back to 0.
            mContent.alpha = Mathf.Abs(Mathf.Sin(subtitlePercent * Mathf.PI * 5.0f));
        }
    }

    public void OnFriendlyFire()
    {
        // A new warning only starts if more than two seconds have passed since the last one.
        if ((Time.time - mLastFriendlyFire) > 2.0f)
        {
			Sound2DManager.Instance.PlaySFX(mWarningSound);
            mLastFriendlyFire = Time.time;
        }
    }
}
