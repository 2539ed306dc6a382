using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the time left to an end time as hh:mm:ss, updated every frame, stopping at zero.
/// </summary>
public class PremiumShopOfferTimer : MonoBehaviour
{
    [SerializeField]
    private Text mTimerText;

    private DateTime mEndTime;

    public void StartTimer(DateTime endTime)
    {
        mEndTime = endTime;
        UpdateText();
    }

    private void Update()
    {
        UpdateText();
    }

    private void UpdateText()
    {
        TimeSpan left = mEndTime - DateTime.Now;
        if (left < TimeSpan.Zero)
        {
            left = TimeSpan.Zero;
        }
        mTimerText.text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
    }
}
