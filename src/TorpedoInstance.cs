/*
 * CanThrowNow needs the reload to have passed and IsValidAngle, which bounds by mArcHalfWidth the
 * absolute MyMath.GetLookAngle between the ship's current yaw plus mArcCenter and the requested
 * yaw. Throw checks neither; it restarts the reload and hands every torpedo, with the shared
 * mLevel, to GamePlayTorpedoesManager.
 */
using UnityEngine;

/// <summary>
/// A torpedo launcher: throws a fan of torpedoes at a world yaw inside its arc (relative to the
/// ship's heading), then reloads.
/// </summary>
public class TorpedoInstance : WeaponInstance {

    private const float sNarrowSpreadAngle = 2f;
    private const float sWideSpreadAngle = 6f;

    [SerializeField] private float mArcCenter;
    [SerializeField] private float mArcHalfWidth;
    [SerializeField] private float mReloadTime;
    [SerializeField] private int mTorpedoesCount;
    [SerializeField] private TorpedoInstanceLevel mLevel;

    private float mReadyTime;

    public TorpedoInstanceLevel GetLevel() {
        return mLevel;
    }

    public bool IsValidAngle(float angle) {
        return Mathf.Abs(MyMath.GetLookAngle(GetShip().transform.eulerAngles.y + mArcCenter, angle)) <= mArcHalfWidth;
    }

    public bool CanThrowNow(float angle) {
        return Time.time >= mReadyTime && IsValidAngle(angle);
    }

    public void Throw(float angle, TorpedoSpreadType spreadType) {
        mReadyTime = Time.time + mReloadTime;
        float step = spreadType == TorpedoSpreadType.Narrow ? sNarrowSpreadAngle : sWideSpreadAngle;
        for (int i = 0; i < mTorpedoesCount; i++) {
            // Offsets center the fan on angle: 3 torpedoes with the narrow step of 2 give -2, 0
            // and +2 degrees; 4 with the wide step of 6 give -9, -3, +3 and +9.
            GamePlayTorpedoesManager.Instance.Launch(GetShip(), transform.position, angle + (i - (mTorpedoesCount - 1) * 0.5f) * step, mLevel);
        }
    }

}
