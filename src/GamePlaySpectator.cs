/*
 * Shows the spectator overlay after the local player's ship is lost. After StartSpectating is
 * called, Update flashes the background for one second and fades a tip in, then out after ten
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlaySpectator : MonoBehaviour
{
    private static GamePlaySpectator sInstance;
    [SerializeField]
    private GameObject mContent;
    [SerializeField]
    private Image mBgImage;
    [SerializeField]
    private CanvasGroup mTip;
    [SerializeField]
    private Color mDefaultColor;
    [SerializeField]
    private Color mFlashingColor;

    private bool mStarted;
    private float mTimeElapsed;

    public static GamePlaySpectator Instance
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

    private void Start()
    {
        mContent.SetActive( false );
    }

    private void Update()
    {
        if ( mStarted )
        {
            mTimeElapsed += Time.deltaTime;

            if ( mTimeElapsed >= 1.0f )
            {
                mBgImage.color = mDefaultColor;
            }
            else
            {
                // The sine term goes from 0 to 1 and back to 0 three times in the first second: 0
                // at t = 0, 1 at t = 1/6, 0 at t = 1/3. It is 0 again at t = 1, so switching to
                // mDefaultColor there causes no jump.
                mBgImage.color = mDefaultColor + ( mFlashingColor - mDefaultColor ) * ( Mathf.Sin( mTimeElapsed * Mathf.PI * 6.0f - 0.5f * Mathf.PI ) + 1.0f ) * 0.5f;
            }

            if ( mTimeElapsed > 1.0f && mTimeElapsed < 10.0f )
            {
                mTip.alpha = 1.0f;
            }

            // Tip alpha stays 0 until 0.5 s and eases in to 1 by 1 s. It holds at 1 until 10 s,
            // then eases out to 0 by 10.5 s.
            if ( mTimeElapsed > 10.0f )
            {
                mTip.alpha = Easing.Cubic.InOut( 1 - Mathf.Clamp01( ( mTimeElapsed - 10.0f ) / 0.5f ) );
            }
            else if ( mTimeElapsed > 0.5f )
            {
                mTip.alpha = Easing.Cubic.InOut( Mathf.Clamp01( ( mTimeElapsed - 0.5f ) / 0.5f ) );
            }
            else
            {
                mTip.alpha = 0;
            }
        }
    }

    public void StartSpectating()
    {
        mContent.SetActive( true );
        mStarted = true;
    }
}
