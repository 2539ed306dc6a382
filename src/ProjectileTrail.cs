/*
 * Holds the flight data of one shell trail, computed from the same start, end and speed as its
 * projectile so the trail follows the shell's arc. OnStart resets every field so pooled instances
 * can be reused. OnProjectileDestroyed starts the fade-out run by ProjectileTrailsManager.
 */
using UnityEngine;

public class ProjectileTrail
{
    public GamePlaySyncronizedTimer mTimeElapsed = new GamePlaySyncronizedTimer();

    public float mScale;
    public Vector3 mStart;
    public Vector3 mEnd;
    public Vector3 mRight;
    public float mSpeed;
    public Vector3 mLastPos;
    public float mDistanceTraveled;
    public bool mProjectileIsDead;
    public float mTimeSinceProjectileDied;
    public float mLastTime;

    public float mWidth;

    public Vector3 mMaxUp;
    public Vector3 mMaxRight;

    public Vector3 mDirectionAndSpeed;
    public float mVerticalSpeed;

    public void OnStart(int startTime, float scale, Vector3 start, Vector3 end, Vector3 right, float speed)
    {
        mTimeElapsed.Reset(startTime);
        mScale = scale;
        mStart = mLastPos = start;
        mEnd = end;
        mRight = right;
        mSpeed = speed;
        mDistanceTraveled = 0.0f;
        mProjectileIsDead = false;
        mTimeSinceProjectileDied = 0.0f;
        mLastTime = 0.0f;

        // A scale of 1.5 gives a width of 3 and mMaxUp of (0, 3, 0).
        mWidth = 2.0f * mScale;

        mMaxUp = Vector3.up * mWidth;
        mMaxRight = mRight * mWidth;

        Vector3 lastDifference = mEnd - mStart;
        float angle = ProjectileMath.GetProjectileAngleToHitPoint(lastDifference, mSpeed);

        // The launch angle splits the speed into a horizontal velocity along the start-to-end
        // direction and a vertical speed. Callers replace the y of the position with the
        // vertical-speed formula.
        mDirectionAndSpeed = lastDifference.normalized * mSpeed * Mathf.Cos(angle);
        mVerticalSpeed = mSpeed * Mathf.Sin(angle);
    }

    public void OnProjectileDestroyed()
    {
        mProjectileIsDead = true;
    }
}
