/*
 * Builds one ship prefab per name in Ships.sShipsName from three specs (destroyer, cruiser and
 * battleship) and registers each while EngineHost.CreatingAssets is raised. Build puts physics,
 * shells, sounds, data and radar on a single root. It then adds hull and deck/tower box colliders,
 * main turrets, secondary guns with anti-aircraft controllers, and torpedo launchers when the spec
 * has them. Each weapon gets a ShipWeaponSpot on its own object. The spots are grouped per weapon
 * type into ShipWeaponClassOptions, which ShipData receives along with the ship's stats.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the ship prefabs (hull, deck and tower colliders, turrets, AA guns, torpedo launchers, radar, sounds) and
/// registers each under Resources "Ships/&lt;name&gt;".
/// </summary>
public static class ShipAssets
{
    /// <summary>
    /// Per-class values: mShells is the count given for each shell type, mShellScale scales
    /// projectile data and barrel reach, and mTorpedoDamage is used only when mTorpedoes is set.
    /// </summary>
    private class Spec
    {
        public ShipType mType;
        public int mHP, mUnlockLevel, mShells;
        public float mLength, mWidth, mMaxSpeed, mAcceleration, mTurnSpeed, mCameraZoom, mShellScale;
        public int mMainTurrets, mBarrels, mApDamage, mHeDamage, mSecondGuns, mTorpedoDamage;
        public float mMainReload;
        public bool mTorpedoes;
    }

    public static void Register()
    {
        Spec[] specs =
        {
            new Spec { mType = ShipType.Destroyer, mHP = 10000, mUnlockLevel = 1, mShells = 300, mLength = 110, mWidth = 12,
                mMaxSpeed = 36, mAcceleration = 4, mTurnSpeed = 12, mCameraZoom = 20, mShellScale = 1f, mMainTurrets = 2,
                mBarrels = 2, mApDamage = 75, mHeDamage = 60, mMainReload = 4, mSecondGuns = 2, mTorpedoes = true, mTorpedoDamage = 500 },
            new Spec { mType = ShipType.Cruiser, mHP = 18000, mUnlockLevel = 5, mShells = 200, mLength = 180, mWidth = 20,
                mMaxSpeed = 32, mAcceleration = 3, mTurnSpeed = 8, mCameraZoom = 30, mShellScale = 1.5f, mMainTurrets = 3,
                mBarrels = 3, mApDamage = 120, mHeDamage = 100, mMainReload = 7, mSecondGuns = 4, mTorpedoes = true, mTorpedoDamage = 600 },
            new Spec { mType = ShipType.Battleship, mHP = 30000, mUnlockLevel = 10, mShells = 150, mLength = 250, mWidth = 32,
                mMaxSpeed = 28, mAcceleration = 2, mTurnSpeed = 6, mCameraZoom = 40, mShellScale = 2f, mMainTurrets = 3,
                mBarrels = 3, mApDamage = 220, mHeDamage = 180, mMainReload = 12, mSecondGuns = 6, mTorpedoes = false },
        };

        EngineHost.CreatingAssets = true;
        // Specs are reused in order by i % 3. Names 0, 3 and 6 get the destroyer spec, 1, 4 and 7
        // the cruiser, and 2, 5 and 8 the battleship; the fifth name (index 4), for example, is a
        // cruiser. Any number of names works.
        for (int i = 0; i < Ships.sShipsName.Length; i++)
        {
            EngineHost.RegisterResource("Ships/" + Ships.sShipsName[i], Build(Ships.sShipsName[i], specs[i % specs.Length]));
        }
        EngineHost.CreatingAssets = false;
    }

    private static Ship Build(string name, Spec spec)
    {
        GameObject root = new GameObject(name);
        Ship ship = root.AddComponent<Ship>();
        ShipData data = root.AddComponent<ShipData>();
        AirSpaceRadar radar = root.AddComponent<AirSpaceRadar>();

        ShipPhysics physics = root.AddComponent<ShipPhysics>();
        EngineHost.Set(physics, "mMaxSpeed", spec.mMaxSpeed);
        EngineHost.Set(physics, "mAcceleration", spec.mAcceleration);
        EngineHost.Set(physics, "mTurnSpeed", spec.mTurnSpeed);

        ShipShellsManager shells = root.AddComponent<ShipShellsManager>();
        shells.SetShellsCountForEachType(spec.mShells);

        ShipSounds sounds = root.AddComponent<ShipSounds>();
        // Two AudioSources sit on the root, and only the flak fire source loops.
        AudioSource ricochet = root.AddComponent<AudioSource>();
        ricochet.clip = Resources.Load<AudioClip>("Sounds/Ship/Ricochet");
        AudioSource flak = root.AddComponent<AudioSource>();
        flak.clip = Resources.Load<AudioClip>("Sounds/Ship/FlakFire");
        flak.loop = true;
        EngineHost.Set(sounds, "mRicochet", ricochet);
        EngineHost.Set(sounds, "mFlakFire", flak);

        // The hull box is 2 * deck high and centred on the root, so it spans y -6..6 and its top
        // is the deck level at y 6. The tower box, centred at deck + 8 = 14 with height 16, spans
        // 6..22 and stands on the deck.
        float deck = 6f;
        GameObject hull = Child(root, "Hull", Vector3.zero);
        hull.layer = 9;
        BoxCollider hullBox = hull.AddComponent<BoxCollider>();
        hullBox.size = new Vector3(spec.mWidth, 2 * deck, spec.mLength);
        EngineHost.Set(hull.AddComponent<ShipHullCollider>(), "mShip", ship);

        GameObject tower = Child(root, "DeckAndTower", new Vector3(0, deck + 8, 0));
        tower.layer = 10;
        tower.AddComponent<BoxCollider>().size = new Vector3(spec.mWidth * 0.5f, 16, spec.mLength * 0.2f);
        EngineHost.Set(tower.AddComponent<ShipDeckAndTowerCollider>(), "mShip", ship);

        // An empty child at deck height serves as mDeckLevel, and the hull box is kept as
        // mHullCollider.
        EngineHost.Set(ship, "mDeckLevel", Child(root, "DeckLevel", new Vector3(0, deck, 0)).transform);
        EngineHost.Set(ship, "mHullCollider", hullBox);

        List<ShipWeaponClassOptions> classes = new List<ShipWeaponClassOptions>();
        List<ShipWeaponSpot> mainSpots = new List<ShipWeaponSpot>();
        for (int i = 0; i < spec.mMainTurrets; i++)
        {
            // The first two turrets sit forward at 0.3 and 0.15 of the length, and a third sits
            // aft at -0.3. A cruiser (length 180) gets z 54, 27 and -54, and a destroyer (110)
            // gets 33 and 16.5.
            float z = spec.mLength * (i < 2 ? 0.3f - 0.15f * i : -0.3f);
            Turret(root, "MainGun" + i, new Vector3(0, deck, z), spec.mBarrels, spec.mShellScale, spec.mMainReload, spec.mApDamage, spec.mHeDamage, mainSpots);
        }
        classes.Add(WeaponClass(ShipWeaponType.MainGun, mainSpots));

        List<ShipWeaponSpot> secondSpots = new List<ShipWeaponSpot>();
        for (int i = 0; i < spec.mSecondGuns; i++)
        {
            // Secondary guns alternate sides at ±0.4 of the width, and integer i / 2 steps each
            // pair a tenth of the length aft. The battleship (width 32, length 250) gets pairs at
            // x ±12.8 and z 25, 0 and -25. Each is a one-barrel turret at scale 0.5, reloading in
            // 2 s with 15 AP and 20 HE damage, given a 1500 range and an anti-aircraft controller
            // that shares the ship's radar.
            float x = (i % 2 == 0 ? 0.4f : -0.4f) * spec.mWidth;
            TurretInstance turret = Turret(root, "SecondGun" + i, new Vector3(x, deck + 1, spec.mLength * (0.1f - 0.1f * (i / 2))), 1, 0.5f, 2f, 15, 20, secondSpots);
            SecondGunLevel(turret, 1500f);
            EngineHost.Set(turret.gameObject.AddComponent<AntiAircraftTurretController>(), "mRadar", radar);
        }
        classes.Add(WeaponClass(ShipWeaponType.SecondGun, secondSpots));

        // Two launchers at ±0.5 of the width, a tenth of the length aft, with arcs centred at 90
        // and -90 degrees and 60 half width. Without torpedoes, the ship's classes are just
        // MainGun and SecondGun.
        if (spec.mTorpedoes)
        {
            List<ShipWeaponSpot> torpedoSpots = new List<ShipWeaponSpot>();
            for (int i = 0; i < 2; i++)
            {
                GameObject go = Child(root, "Torpedo" + i, new Vector3((i == 0 ? 0.5f : -0.5f) * spec.mWidth, deck, -spec.mLength * 0.1f));
                TorpedoInstance launcher = go.AddComponent<TorpedoInstance>();
                EngineHost.Set(launcher, "mArcCenter", i == 0 ? 90f : -90f);
                EngineHost.Set(launcher, "mArcHalfWidth", 60f);
                EngineHost.Set(launcher, "mReloadTime", 15f);
                EngineHost.Set(launcher, "mTorpedoesCount", 3);
                TorpedoInstanceLevel level = new TorpedoInstanceLevel();
                EngineHost.Set(level, "mSpeed", 60f);
                EngineHost.Set(level, "mRange", 2500f);
                EngineHost.Set(level, "mDamage", spec.mTorpedoDamage);
                EngineHost.Set(launcher, "mLevel", level);
                torpedoSpots.Add(Spot(go, launcher));
            }
            classes.Add(WeaponClass(ShipWeaponType.Torpedo, torpedoSpots));
        }

        EngineHost.Set(data, "mName", name);
        EngineHost.Set(data, "mShipType", spec.mType);
        EngineHost.Set(data, "mHP", spec.mHP);
        EngineHost.Set(data, "mMinimumLevelToUnlock", spec.mUnlockLevel);
        // The camera box is width + 5 by 10 by 0.55 of the length, so the destroyer gets (17, 10,
        // 60.5).
        EngineHost.Set(data, "mCameraBox", new Vector3(spec.mWidth + 5, 10, spec.mLength * 0.55f));
        EngineHost.Set(data, "mCameraZoom", spec.mCameraZoom);
        // Classes are listed as MainGun, then SecondGun, then Torpedo when present.
        EngineHost.Set(data, "mWeaponClasses", classes);
        return ship;
    }

    private static GameObject Child(GameObject parent, string name, Vector3 localPosition)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Adds a "Trunk" child 2 units up. Barrel ends are spread 1.5 apart around x 0 and reach 8 *
    /// scale forward: three barrels at scale 2 give x -1.5, 0 and 1.5 at z 16, while two give -0.75
    /// and 0.75. The new spot is appended to spots, and the turret is returned for further setup.
    /// </summary>
    private static TurretInstance Turret(GameObject root, string name, Vector3 position, int barrels, float scale, float reload, int apDamage, int heDamage, List<ShipWeaponSpot> spots)
    {
        GameObject go = Child(root, name, position);
        TurretInstance turret = go.AddComponent<TurretInstance>();
        GameObject trunk = Child(go, "Trunk", new Vector3(0, 2, 0));
        List<Vector3> ends = new List<Vector3>();
        for (int i = 0; i < barrels; i++)
        {
            ends.Add(new Vector3((i - (barrels - 1) * 0.5f) * 1.5f, 0, 8 * scale));
        }
        TurretInstance.ProjectileData projectileData = new TurretInstance.ProjectileData();
        EngineHost.Set(projectileData, "mScale", scale);
        EngineHost.Set(turret, "mTrunk", trunk.transform);
        EngineHost.Set(turret, "mEnds", ends);
        EngineHost.Set(turret, "mProjectileData", projectileData);
        EngineHost.Set(turret, "mReloadTime", reload);
        EngineHost.Set(turret, "mArmorPiercingDamage", apDamage);
        EngineHost.Set(turret, "mHiExplosiveDamage", heDamage);
        spots.Add(Spot(go, turret));
        return turret;
    }

    private static void SecondGunLevel(TurretInstance turret, float range)
    {
        TurretInstance.SecondGunLevel level = new TurretInstance.SecondGunLevel();
        EngineHost.Set(level, "mRange", range);
        EngineHost.Set(turret, "mSecondGunLevel", level);
    }

    /// <summary>
    /// The spot goes on the weapon's own object and points back to the weapon through mWeapon.
    /// </summary>
    private static ShipWeaponSpot Spot(GameObject go, WeaponInstance weapon)
    {
        ShipWeaponSpot spot = go.AddComponent<ShipWeaponSpot>();
        EngineHost.Set(spot, "mWeapon", weapon);
        return spot;
    }

    private static ShipWeaponClassOptions WeaponClass(ShipWeaponType type, List<ShipWeaponSpot> spots)
    {
        ShipWeaponClassOptions options = new ShipWeaponClassOptions();
        EngineHost.Set(options, "mWeaponType", type);
        EngineHost.Set(options, "mSpots", spots);
        return options;
    }
}
