using UnityEngine;

/// <summary>Scene object: lowest, highest and average FPS of the scene from the frame times.</summary>
public class FPSCalculator : MonoBehaviour
{
    private static FPSCalculator sInstance;

    private float mMinFPS = float.MaxValue;
    private float mMaxFPS;
    private double mTotalTime;
    private int mFrames;

    public static FPSCalculator Instance
    {
        get { return sInstance; }
    }

    private void Awake()
    {
        sInstance = this;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;
        if (deltaTime <= 0f) return;
        float fps = 1f / deltaTime;
        mMinFPS = Mathf.Min(mMinFPS, fps);
        mMaxFPS = Mathf.Max(mMaxFPS, fps);
        mTotalTime += deltaTime;
        mFrames++;
    }

    /// <summary>0 before the first frame.</summary>
    public float GetSceneMinFPS()
    {
        return mFrames > 0 ? mMinFPS : 0f;
    }

    public float GetSceneMaxFPS()
    {
        return mMaxFPS;
    }

    /// <summary>Frames counted over the time they took.</summary>
    public float GetSceneAverageFPS()
    {
        return mFrames > 0 ? (float)(mFrames / mTotalTime) : 0f;
    }
}
