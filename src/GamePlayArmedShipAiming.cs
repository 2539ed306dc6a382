/*
 * Runs the player ship's aiming overlay. Each ManualUpdate does nothing unless the game and the
 * player ship are both in the fighting state and the content is shown, so Show and Hide also gate
 * firing. Otherwise it fires the secondary guns at the nearest enemies, then casts the world
 * camera's centre ray over the ship collider layers. If the nearest other ship hit is on another
 * team, every ready main gun and launcher that can reach the hit point fires at it. Weapon lists
 * are cached per ship and refetched when the player ship changes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Aiming overlay of the player's armed ship, shown while the player fights. The player's main guns
/// and torpedo launchers fire at the enemy under the crosshair (the screen centre, where the camera
/// looks); the secondary guns fire by themselves at the nearest enemy they can hit.
/// </summary>
public class GamePlayArmedShipAiming : MonoBehaviour
{
    // The shell range.
    private const float sAimDistance = 5000f;

    /// <summary>
    /// Set in Awake and read through Instance.
    /// </summary>
    private static GamePlayArmedShipAiming sInstance;

    [SerializeField]
    private GameObject mContent;

    /// <summary>
    /// A reused buffer of ten hits; RaycastNonAlloc drops any beyond ten.
    /// </summary>
    private RaycastHit[] mRayCastHits;
    private int mShipColliderLayerMask;
    private Ship mShip;
    private List<TurretInstance> mMainGuns;
    private List<TurretInstance> mSecondGuns;
    private List<TorpedoInstance> mLaunchers;

    public static GamePlayArmedShipAiming Instance
    {
        get
        {
            return sInstance;
        }
    }

    void Awake()
    {
        sInstance = this;
        mRayCastHits = new RaycastHit[10];
        // One bit per layer, ORed, so the ray hits hulls as well as decks and towers.
        mShipColliderLayerMask = (1 << LayerMask.NameToLayer("ShipHullCollider")) | (1 << LayerMask.NameToLayer("ShipDeckAndTowerCollider"));
    }

    public void Show()
    {
        mContent.SetActive(true);
    }

    public void Hide()
    {
        mContent.SetActive(false);
    }

    public void ManualUpdate()
    {
        Ship ship = GamePlayShipsManager.Instance.GetPlayerShip();
        // The null ship check precedes GetState, so a missing ship is never queried.
        if (GamePlaySceneController.Instance.GetGamePlayState() != GamePlayState.Fighting || !ship || ship.GetState() != ShipState.Fighting || !mContent.activeSelf)
        {
            return;
        }
        // Refetches the weapon lists only when a different ship becomes the player's.
        if (ship != mShip)
        {
            mShip = ship;
            mMainGuns = ship.GetShipData().GetWeapons<TurretInstance>(ShipWeaponType.MainGun);
            mSecondGuns = ship.GetShipData().GetWeapons<TurretInstance>(ShipWeaponType.SecondGun);
            mLaunchers = ship.GetShipData().GetWeapons<TorpedoInstance>(ShipWeaponType.Torpedo);
        }
        // Secondary guns fire before the crosshair check, so they fire even with nothing aimed at.
        ship.FireAtNearestEnemies(mSecondGuns);

        Vector3 point;
        Ship target = GetShipUnderCrosshair(out point);
        // An allied ship under the crosshair stops all main gun and torpedo fire.
        if (!target || target.GetShipGamePlayData().GetTeam() == ship.GetShipGamePlayData().GetTeam())
        {
            return;
        }
        for (int i = 0; i < mMainGuns.Count; i++)
        {
            // Each gun is checked on its own, so guns out of range stay silent while others fire.
            if (mMainGuns[i].CanFire() && ProjectilesManager.Instance.ProjectileCanReachPosition(mMainGuns[i].transform.position, point))
            {
                mMainGuns[i].Fire(point);
            }
        }
        for (int i = 0; i < mLaunchers.Count; i++)
        {
            Vector3 position = mLaunchers[i].transform.position;
            // Yaw from launcher to point, e.g. a point straight along world +X gives 90.
            float angle = Quaternion.LookRotation(point - position, Vector3.up).eulerAngles.y;
            if (mLaunchers[i].CanThrowNow(angle) && GamePlayTorpedoesManager.Instance.TorpedoCanReachPosition(position, point))
            {
                mLaunchers[i].Throw(angle, ship.GetShipTorpedoesManager().ActiveSpreadType());
            }
        }
    }

    /// <summary>
    /// The first ship other than the player's that the camera's centre ray meets, and the point where it meets it.
    /// </summary>
    private Ship GetShipUnderCrosshair(out Vector3 point)
    {
        Transform camera = GamePlayGlobalData.Instance.GetWorldCamera().transform;
        // RaycastNonAlloc results are unordered, so the loop below searches for the nearest.
        int length = Physics.RaycastNonAlloc(camera.position, camera.forward, mRayCastHits, sAimDistance, mShipColliderLayerMask, QueryTriggerInteraction.Ignore);
        Ship nearest = null;
        point = Vector3.zero;
        float minDistance = 0;
        for (int i = 0; i < length; i++)
        {
            ShipHullCollider hull = mRayCastHits[i].transform.GetComponent<ShipHullCollider>();
            // A hit with no hull collider is taken as a deck or tower collider.
            Ship ship = hull ? hull.GetShip() : mRayCastHits[i].transform.GetComponent<ShipDeckAndTowerCollider>().GetShip();
            // Skips the player's ship and keeps the shortest distance. E.g. hits at 300 (own), 800
            // (enemy) and 500 (ally) pick the ally, so ManualUpdate then fires nothing.
            if (ship != mShip && (!nearest || mRayCastHits[i].distance < minDistance))
            {
                nearest = ship;
                point = mRayCastHits[i].point;
                minDistance = mRayCastHits[i].distance;
            }
        }
        // Null with point zero when no other ship is hit.
        return nearest;
    }
}
