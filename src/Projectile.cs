/*
 * Public data for one shell: the firing ship, weapon type, class index and turret index (the
 * values Ship.OnProjectileHit uses to find the turret), positions along the flight, flight state
 * and the damage multiplier. The class has no logic of its own.
 */
using UnityEngine;

/// <summary>
/// One shell in flight, as ProjectilesManager moves, draws and pools it.
/// </summary>
public class Projectile
{
    public Ship mOwnerShip;
    public ShipWeaponType mWeaponType;
    public int mClassIndex;
    public int mTurretIndex;
    public ShellType mShellType;
    public Vector3 mStart;
    public Vector3 mLast;
    public Vector3 mEnd;
    public int mHeadID;
    public ProjectileTrail mTrail;
    public float mDistanceTraveled;
    public GamePlaySyncronizedTimer mTimeElapsed = new GamePlaySyncronizedTimer();
    public Vector3 mP1;
    public Vector3 mP2;
    public Vector3 mP3;
    public Vector3 mP4;
    public Vector3 mMaxUP;
    public Vector3 mMaxRight;
    public Vector3 mDirectionAndSpeed;
    public float mVerticalSpeed;
    public float mDamageMultiplier;
}
