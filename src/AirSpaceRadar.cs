/*
 * Tracks which enemy warplanes are close enough for the ship's anti-aircraft fire and drives its
 * flak. Update rescans the other team's warplanes at most once per half-second interval and keeps
 * those within a per-type distance in mEnemiesInRange. On every frame, including those between
 * scans, it toggles the flak sound and calls ManualUpdate on each collected turret while that list
 * is non-empty. The turret list is built once by Init, on the first Update in which the battle is
 * running and the ship is alive.
 */
using UnityEngine;

using System.Collections.Generic;

public class AirSpaceRadar : MonoBehaviour
{
    /// <summary>
    /// Seconds between two scans of enemy warplanes.
    /// </summary>
    private static readonly float sCheckInterval = 0.5f;

    private Ship mShip;
    private float mNextCheckTime;
    /// <summary>
    /// Result of the last scan. It stays as is between scans and is emptied when the battle stops
    /// or the ship dies, so EnemiesInRange then reports zero.
    /// </summary>
    private List<InAirWarplaneInstance> mEnemiesInRange;
    private List<AntiAircraftTurretController> mAntiAircraftGuns;
    private bool mInited;

    private void Start()
    {
        mShip = GetComponent<Ship>();
        // The first scan falls at a random point within the first interval, which spreads the
        // scans of different radars over separate frames.
        mNextCheckTime = Time.time + MyMath.GetRandomFloat(0.0f, sCheckInterval);
        mEnemiesInRange = new List<InAirWarplaneInstance>();
    }

    private void Update()
    {
        GamePlaySceneController gamePlayScene = GamePlaySceneController.Instance;

        // if the battle is over, it is no longer necessary
        // to work the code below
        if (!gamePlayScene
            || !GamePlayStateMethods.BattleGoesOn(gamePlayScene.GetGamePlayState()))
        {
            if (mEnemiesInRange.Count > 0)
            {
                mEnemiesInRange.Clear();
            }

            return;
        }

        if (mShip.GetState() == ShipState.Dead)
        {
            if (mEnemiesInRange.Count > 0)
            {
                mEnemiesInRange.Clear();
            }

            return;
        }

        // Init returns at once after its first call, so the turret list is built only after the
        // battle and alive checks have passed.
        Init();
        
        float currentTime = Time.time;
        float delta = currentTime - mNextCheckTime;

        if (delta >= 0.0f)
        {
            // A scan that is a full interval or more late restarts the schedule from now with a
            // new random offset; otherwise the interval is added to the old time to keep the
            // cadence. Example: next 10.0 and now 10.1 give delta 0.1, so next becomes 10.5; next
            // 10.5 and now 11.2 give delta 0.7, so next becomes 11.2 plus a random value below
            // 0.5.
            if (delta >= sCheckInterval)
            {
                mNextCheckTime = currentTime + MyMath.GetRandomFloat(0.0f, sCheckInterval);
            }
            else
            {
                mNextCheckTime += sCheckInterval;
            }

            mEnemiesInRange.Clear();

            ShipTeam shipTeam = mShip.GetShipGamePlayData().GetTeam();
            ShipTeam otherTeam = ShipTeamMethods.GetOther(shipTeam);

            GamePlayInAirWarplanesManager inAirWarplaneManager = GamePlayInAirWarplanesManager.Instance;

            Vector3 shipPos = transform.position;

            for (int i = inAirWarplaneManager.WarplanesCountByTeam(otherTeam), j = 0; j < i; ++j)
            {
                InAirWarplaneInstance instance = inAirWarplaneManager.GetWarplaneByTeam(otherTeam, j);

                if (instance.CanBeShoted())
                {
                    InAirWarplaneType warplaneType = instance.GetWarplaneType();

                    float shootingDistance = 0.0f;

                    if (warplaneType == InAirWarplaneType.Bomber)
                    {
                        shootingDistance = 800.0f;
                    }
                    else if (warplaneType == InAirWarplaneType.DiveBomber)
                    {
                        shootingDistance = 500.0f;
                    }
                    else if (warplaneType == InAirWarplaneType.Interceptor)
                    {
                        shootingDistance = 900.0f;
                    }
                    else
                    {
                        CSLog.ThrowException("Unknown warplane type:" + (int)warplaneType);
                    }

                    // The comparison is strict, so if execution goes on past an unknown type, its
                    // distance of 0 never puts the plane in range.
                    if (Vector3.Distance(instance.transform.position, shipPos) < shootingDistance)
                    {
                        mEnemiesInRange.Add(instance);
                    }
                }
            }
        }

        // This uses the last scan result, so it also runs on frames without a scan.
        bool shouldFlakSound = mEnemiesInRange.Count > 0;

        mShip.GetShipSounds().SetFlakFireEnable(shouldFlakSound);

        if (shouldFlakSound)
        {
            for (int i = mAntiAircraftGuns.Count, j = 0; j < i; ++j)
            {
                mAntiAircraftGuns[j].ManualUpdate();
            }
        }
    }

    public int EnemiesInRange()
    {
        return mEnemiesInRange.Count;
    }

    /// <summary>
    /// The index must be between 0 and EnemiesInRange() minus 1. The list can change on this
    /// component's next Update.
    /// </summary>
    public InAirWarplaneInstance GetEnemyInRange(int index)
    {
        return mEnemiesInRange[index];
    }

    /// <summary>
    /// Collects the AntiAircraftTurretController from the current weapon of every SecondGun spot
    /// and skips weapons without one. Because of mInited, weapons swapped in later are not picked
    /// up.
    /// </summary>
    private void Init()
    {
        if (mInited)
        {
            return;
        }

        mInited = true;

        mAntiAircraftGuns = new List<AntiAircraftTurretController>();

        ShipData shipData = mShip.GetShipData();

        for (int i = shipData.WeaponClassOptionsCount(ShipWeaponType.SecondGun), j = 0; j < i; ++j)
        {
            ShipWeaponClassOptions classOptions = shipData.GetWeaponClassOptions(ShipWeaponType.SecondGun, j);

            for (int k = classOptions.SpotsCount(), l = 0; l < k; ++l)
            {
                ShipWeaponSpot spot = classOptions.GetSpot(l);

                WeaponInstance weaponInstance = spot.GetCurretWeapon();

                AntiAircraftTurretController turret = weaponInstance.GetComponent<AntiAircraftTurretController>();

                if (turret)
                {
                    mAntiAircraftGuns.Add(turret);
                }
            }
        }
    }
}
