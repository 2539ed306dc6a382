/*
 * Runs one ship's battle life. Awake caches the sibling components and starts the ship Fighting at
 * ShipData's full HP, and Init must then attach the ShipGamePlayData before targeting, hits or
 * death, since those read its team and local-player flag. Targeting scans the other team through
 * GamePlayShipsManager, skipping dead ships and asking ProjectilesManager whether a gun can reach.
 * Hits arrive from the collider components through OnProjectileHit into OnHit, which takes HP,
 * credits the attacker and notifies scoring and HUD singletons. At 0 HP, Die flips the state to
 * Dead once and passes the death on to those listeners.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A ship in battle: state, HP, speed position (-1..3) and turn direction, its parts, and the damage and death rules.
/// </summary>
public class Ship : MonoBehaviour
{
    [SerializeField] private Transform mDeckLevel;
    [SerializeField] private BoxCollider mHullCollider;

    private ShipData mShipData;
    private ShipPhysics mShipPhysics;
    private ShipSounds mShipSounds;
    private ShipShellsManager mShipShellsManager;
    private ShipTorpedoesManager mShipTorpedoesManager;
    private ShipGamePlayData mShipGamePlayData;

    private ShipState mState;
    private int mCurrentHP;
    private int mSpeedPosition;
    private int mTurnDirection;

    private void Awake()
    {
        mShipData = GetComponent<ShipData>();
        mShipPhysics = GetComponent<ShipPhysics>();
        mShipSounds = GetComponent<ShipSounds>();
        mShipShellsManager = GetComponent<ShipShellsManager>();
        // A plain class rather than a component, so it is created here instead of fetched.
        mShipTorpedoesManager = new ShipTorpedoesManager();
        // Every ship starts Fighting; only Die changes the state.
        mState = ShipState.Fighting;
        mCurrentHP = mShipData.GetHP();
    }

    public void Init(ShipGamePlayData shipGamePlayData)
    {
        // Needed before GetNearestEnemy, OnHit or Die, which all read the team or the local-player
        // flag from this data.
        mShipGamePlayData = shipGamePlayData;
    }

    public ShipState GetState()
    {
        return mState;
    }

    public ShipGamePlayData GetShipGamePlayData()
    {
        return mShipGamePlayData;
    }

    public ShipData GetShipData()
    {
        return mShipData;
    }

    public ShipPhysics GetShipPhysics()
    {
        return mShipPhysics;
    }

    public ShipSounds GetShipSounds()
    {
        return mShipSounds;
    }

    public ShipShellsManager GetShipShellsManager()
    {
        return mShipShellsManager;
    }

    public ShipTorpedoesManager GetShipTorpedoesManager()
    {
        return mShipTorpedoesManager;
    }

    public int GetCurrentHP()
    {
        return mCurrentHP;
    }

    public int GetTotalHP()
    {
        return mShipData.GetHP();
    }

    public int GetSpeedPosition()
    {
        return mSpeedPosition;
    }

    public void SetSpeedPosition(int position)
    {
        // Clamped because ShipPhysics indexes its five-entry ratio table with position + 1; e.g. 5
        // becomes 3 (full speed) and -4 becomes -1 (reverse at a quarter).
        mSpeedPosition = Mathf.Clamp(position, -1, 3);
    }

    public int GetTurnDirection()
    {
        return mTurnDirection;
    }

    public void SetTurnDirection(int direction)
    {
        // Not clamped; ShipPhysics multiplies its turn rate by this value, so a magnitude above 1
        // turns faster.
        mTurnDirection = direction;
    }

    /// <summary>
    /// The hull box in the ship's local space.
    /// </summary>
    public Bounds GetBounds()
    {
        // Built from the collider's center and size alone, so the transform's scale and rotation
        // are not applied.
        return new Bounds(mHullCollider.center, mHullCollider.size);
    }

    public Vector3 GetCameraBox()
    {
        return mShipData.GetCameraBox();
    }

    public float GetCameraZoom()
    {
        return mShipData.GetCameraZoom();
    }

    public Transform GetDeckLevel()
    {
        return mDeckLevel;
    }

    /// <summary>
    /// Fires each reloaded gun at the nearest enemy it can hit.
    /// </summary>
    public void FireAtNearestEnemies(List<TurretInstance> guns)
    {
        // Guns whose CanFire is false are skipped; each other gun picks its own target, so guns on
        // one ship can fire at different ships.
        for (int i = 0; i < guns.Count; i++)
        {
            if (guns[i].CanFire())
            {
                Ship target = GetNearestEnemy(guns[i]);
                // No reachable fighting enemy means this gun does not fire.
                if (target)
                {
                    guns[i].Fire(target.transform.position);
                }
            }
        }
    }

    /// <summary>
    /// Without a gun: the nearest fighting enemy to the ship; with one: the nearest it can hit.
    /// </summary>
    public Ship GetNearestEnemy(TurretInstance gun)
    {
        GamePlayShipsManager shipsManager = GamePlayShipsManager.Instance;
        ShipTeam enemyTeam = ShipTeamMethods.GetOther(mShipGamePlayData.GetTeam());
        // Distance is measured from the gun when one is given, so turrets at opposite ends can
        // prefer different enemies.
        Vector3 position = gun ? gun.transform.position : transform.position;
        Ship nearest = null;
        // The 0 start is never compared, because the first eligible enemy is taken while nearest
        // is still null.
        float minDistance = 0;
        for (int i = 0; i < shipsManager.TeamShipsCount(enemyTeam); i++)
        {
            Ship enemy = shipsManager.GetTeamShip(enemyTeam, i);
            float distance = Vector3.Distance(position, enemy.transform.position);
            // The strict < keeps the earlier ship on equal distances.
            if (enemy.GetState() == ShipState.Fighting && (!nearest || distance < minDistance) && (!gun || CanShoot(gun, enemy)))
            {
                nearest = enemy;
                minDistance = distance;
            }
        }
        return nearest;
    }

    private bool CanShoot(TurretInstance gun, Ship enemy)
    {
        // Main guns test ballistic reach from the gun's position; every other weapon type uses the
        // secondary check, which is also given this ship.
        if (gun.GetWeaponType() == ShipWeaponType.MainGun)
        {
            return ProjectilesManager.Instance.ProjectileCanReachPosition(gun.transform.position, enemy.transform.position);
        }
        return ProjectilesManager.Instance.SecondaryCanShot(gun, this, enemy);
    }

    /// <summary>
    /// A shell hit: the damage is the firing turret's damage for the shell type times the distance multiplier.
    /// </summary>
    public void OnProjectileHit(Ship owner, ShellType shellType, float damageMultiplier, ShipWeaponType weaponType, int classIndex, int turretIndex, Vector3 hitPoint)
    {
        // Finds the firing turret on the owner by weapon type, class index (among classes of that
        // type) and spot index; the cast requires that spot to hold a TurretInstance.
        TurretInstance turret = (TurretInstance)owner.GetShipData().GetWeaponClassOptions(weaponType, classIndex).GetSpot(turretIndex).GetCurretWeapon();
        // The product is truncated to an int; e.g. turret damage 150 with multiplier 0.75 gives
        // 112.5, passed on as 112.
        OnHit(owner, weaponType, (int)(turret.GetDamage(shellType) * damageMultiplier), hitPoint);
    }

    /// <summary>
    /// Takes the damage from HP (not below 0), credits it to an enemy attacker, reports the local player's hits,
    /// and kills the ship at 0 HP. A dead ship takes no more hits.
    /// </summary>
    public void OnHit(Ship attacker, ShipWeaponType weaponType, int damage, Vector3 hitPoint)
    {
        if (mState == ShipState.Dead)
        {
            // Ignoring hits on a dead ship keeps Die from running more than once per ship.
            return;
        }

        // Overkill is trimmed so credited damage never exceeds remaining HP: a 500 hit on 120 HP
        // credits 120 and leaves 0.
        damage = Mathf.Min(damage, mCurrentHP);
        mCurrentHP -= damage;

        ShipDieReason reason = GetDieReason(weaponType);
        ShipGamePlayData attackerData = attacker.GetShipGamePlayData();
        // Same-team hits still cost HP but give the attacker no damage credit and, below, no kill.
        bool byEnemy = attackerData.GetTeam() != mShipGamePlayData.GetTeam();

        if (byEnemy)
        {
            attackerData.AddDamageDone(damage);
        }

        // Statistics, floating numbers and the friendly-fire warning follow only the local
        // player's own hits, hits on teammates included.
        if (attackerData.IsLocalPlayer())
        {
            GamePlayStatistics.Instance.OnDamaged(reason, damage, this);
            GamePlayDamageFloatingPointsManager.Instance.OnHit(hitPoint, damage);

            if (!byEnemy)
            {
                GamePlayFriendlyFireWarning.Instance.OnFriendlyFire();
            }
        }

        // HP lands exactly on 0 because the damage was trimmed to the remaining HP above.
        if (mCurrentHP == 0)
        {
            Die(attacker, reason, byEnemy);
        }
    }

    private void Die(Ship killer, ShipDieReason reason, bool byEnemy)
    {
        // Set first so the listeners below and any later OnHit already see the ship as Dead.
        mState = ShipState.Dead;

        if (byEnemy)
        {
            // A friendly-fire kill still reaches the frags indicator and, for the local player,
            // the kill statistics, but adds nothing to the killer's kill count.
            killer.GetShipGamePlayData().AddKill();
        }

        GamePlayFragsIndicator.Instance.OnShipDie(reason, killer, this);
        GamePlayMinimap.Instance.OnShipDie(this);
        GamePlayShipsTypesAndCount.Instance.OnShipDie(this);

        if (killer.GetShipGamePlayData().IsLocalPlayer())
        {
            GamePlaySceneController.Instance.OnLocalPlayerKilledSomeone(reason, this);
            GamePlayStatistics.Instance.OnKill(reason, this);
        }

        // Checked apart from the killer branch, so both run when the local player's ship is killer
        // and victim at once.
        if (mShipGamePlayData.IsLocalPlayer())
        {
            GamePlaySceneController.Instance.OnLocalPlayerShipDie();
        }
    }

    private static ShipDieReason GetDieReason(ShipWeaponType weaponType)
    {
        if (weaponType == ShipWeaponType.MainGun)
        {
            return ShipDieReason.MainGuns;
        }

        if (weaponType == ShipWeaponType.SecondGun)
        {
            return ShipDieReason.AntiShipGuns;
        }

        // Every weapon type other than the two guns counts as a torpedo kill.
        return ShipDieReason.Torpedo;
    }
}
