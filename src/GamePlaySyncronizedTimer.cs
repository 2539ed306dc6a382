using UnityEngine;

/// <summary>
/// Seconds elapsed since a start time on the battle clock (ms). UpdateTime reads the clock, AddOffset adds to the cached value,
/// TimeElapsed returns it; timers reset with the same start and updated in the same frame agree.
/// </summary>
public class GamePlaySyncronizedTimer
{
    private int mStartTime;
    private float mTimeElapsed;

    /// <summary>The battle clock in milliseconds; shell start times are taken from it.</summary>
    public static int GetCurrentTime()
    {
        return (int)(Time.time * 1000f);
    }

    public void Reset(int startTime)
    {
        mStartTime = startTime;
        mTimeElapsed = 0f;
    }

    public void UpdateTime()
    {
        mTimeElapsed = (GetCurrentTime() - mStartTime) / 1000f;
    }

    public void AddOffset(float seconds)
    {
        mTimeElapsed += seconds;
    }

    public float TimeElapsed()
    {
        return mTimeElapsed;
    }
}
