/*
 * Fire does nothing unless CanFire holds. It then picks the shell type and count, turns the trunk
 * toward the target in yaw only, restarts the reload, and passes the turret, shell type, count,
 * synchronized time and target to ProjectilesManager. CanFire needs the reload to have passed and
 * the ship to be in the Fighting state, and for main guns it also needs stock of the active shell
 * type. GetDamage, GetEnd and the nested data classes expose serialized settings.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A main or secondary gun turret: turns its trunk toward the target and fires one shell per barrel end through
/// ProjectilesManager, then reloads. Main guns use the ship's active shell type and stock; secondary guns fire
/// high-explosive shells without stock.
/// </summary>
public class TurretInstance : WeaponInstance
{
    [System.Serializable]
    public class ProjectileData
    {
        [SerializeField] private int mHeadID;
        [SerializeField] private float mScale = 1.0f;

        public int GetHeadID()
        {
            return mHeadID;
        }

        public float GetScale()
        {
            return mScale;
        }
    }

    [System.Serializable]
    public class SecondGunLevel
    {
        [SerializeField] private float mRange;

        public float GetRange()
        {
            return mRange;
        }
    }

    [SerializeField] private Transform mTrunk;
    [SerializeField] private List<Vector3> mEnds = new List<Vector3>();
    [SerializeField] private ProjectileData mProjectileData = new ProjectileData();
    [SerializeField] private SecondGunLevel mSecondGunLevel = new SecondGunLevel();
    [SerializeField] private float mReloadTime;
    [SerializeField] private int mArmorPiercingDamage;
    [SerializeField] private int mHiExplosiveDamage;

    private float mReadyTime;

    public ProjectileData GetTurretProjectileData()
    {
        return mProjectileData;
    }

    public SecondGunLevel GetSecondGunLevel()
    {
        return mSecondGunLevel;
    }

    public Transform GetTrunkTransform()
    {
        return mTrunk;
    }

    public int EndsCount()
    {
        return mEnds.Count;
    }

    /// <summary>
    /// Barrel end i, local to the trunk transform.
    /// </summary>
    public Vector3 GetEnd(int index)
    {
        return mEnds[index];
    }

    public int GetDamage(ShellType shellType)
    {
        // Any shell type other than ArmorPeacing is given the high-explosive damage.
        return shellType == ShellType.ArmorPeacing ? mArmorPiercingDamage : mHiExplosiveDamage;
    }

    public bool CanFire()
    {
        Ship ship = GetShip();
        // For main guns, one shell of the active type is enough to pass, not one per barrel end;
        // secondary guns skip the stock test entirely.
        return Time.time >= mReadyTime && ship.GetState() == ShipState.Fighting &&
               (GetWeaponType() != ShipWeaponType.MainGun || ship.GetShipShellsManager().GetShellsCount(ship.GetShipShellsManager().GetActiveShellType()) > 0);
    }

    public void Fire(Vector3 target)
    {
        if (!CanFire())
        {
            return;
        }

        ShellType shellType = ShellType.HiExplosive;
        int shells = EndsCount();

        if (GetWeaponType() == ShipWeaponType.MainGun)
        {
            ShipShellsManager shellsManager = GetShip().GetShipShellsManager();
            shellType = shellsManager.GetActiveShellType();
            // For main guns the spawned count is whatever TakeShells returns for a request of one
            // shell per barrel end, not EndsCount itself.
            shells = shellsManager.TakeShells(shellType, EndsCount());
        }

        Vector3 direction = target - mTrunk.position;
        // Zeroing the height keeps the trunk level, so a target 10 units above the trunk still
        // gives a horizontal look that turns only its yaw.
        direction.y = 0.0f;
        mTrunk.rotation = Quaternion.LookRotation(direction);

        // Once this ready time is set, any further Fire before mReloadTime elapses returns at the
        // CanFire check.
        mReadyTime = Time.time + mReloadTime;

        ProjectilesManager.Instance.SpawnProjectiles(this, shellType, shells, GamePlaySyncronizedTimer.GetCurrentTime(), Vector3.zero, target);
    }
}
