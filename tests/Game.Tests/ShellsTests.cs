/*
 * Tests shell firing, flight, damage and the statistics it feeds by running a battle frame by
 * frame through EngineHost and reading private fields by name. Most tests start with Quiet, which
 * resets the world, disarms every ship but the player's and waits until no shells or trails
 * remain, so later counts start from zero. Place then sets a target ship across the line of fire
 * at a chosen z, and Fire shoots the player's first main gun and returns only the shells that shot
 * added. Several results are compared at once as arrays, so a failure shows the whole expected
 * tuple.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShellsTests
{
    /// <summary>
    /// Both resource paths double as tags: Quiet tags the loaded prefabs with them so Fx can count
    /// live impact objects.
    /// </summary>
    private static readonly string Sea = MapAssets.sWaterImpactPath, Boom = MapAssets.sExplosionPath;
    private static ProjectilesManager Pm => ProjectilesManager.Instance;
    private static GamePlayStatistics Stats => GamePlayStatistics.Instance;
    /// <summary>
    /// Private state is read by field name, so renaming any field named in these tests breaks them
    /// at run time, not at compile time.
    /// </summary>
    private static T Get<T>(object o, string field) => EngineHost.Get<T>(o, field);
    private static List<Projectile> Shells() => Get<List<Projectile>>(Pm, "mProjectiles");
    private static object TrailsPm => Get<object>(Pm, "mProjectileTrailsManager");
    /// <summary>
    /// The default reads the active trails; passing "mPool" reads the list a finished trail is
    /// expected to return to.
    /// </summary>
    private static List<ProjectileTrail> Trails(string list = "mTrails") => Get<List<ProjectileTrail>>(TrailsPm, list);
    private static Ship Ship(int i) => GamePlayShipsManager.Instance.GetShip(i);
    private static string Text(Component c, string field) => Get<Text>(c, field).text;
    private static int Fx(string path) => GameObject.FindGameObjectsWithTag(path).Length;

    // Battle without bots, the player's aiming or their shells, FX tagged; returns the player's destroyer.
    private static Ship Quiet(Action beforeLoad = null)
    {
        TestScenes.Reset();
        // Runs after the reset but before the battle starts, so a saved setting is in place when
        // the battle loads.
        beforeLoad?.Invoke();
        Program.StartBattle();
        EngineHost.RunFrames(3);
        // Indices 1 to 5 lose their bot and stop moving; index 0 is the player and is returned.
        for (int i = 1; i < 6; i++)
        {
            UnityEngine.Object.Destroy(Ship(i).GetComponent<GamePlayBot>());
            Ship(i).GetShipPhysics().Stop();
        }
        GamePlayArmedShipAiming.Instance.Hide();
        while (Shells().Count + Trails().Count > 0) EngineHost.RunFrame(0.1f);
        // Tags the prefab asset itself, so instances spawned later carry the tag that Fx searches
        // for.
        foreach (string fx in new[] { Sea, Boom }) Resources.Load<GameObject>(fx).tag = fx;
        return Ship(0);
    }

    // Ship i (1 enemy cruiser, 4 mate battleship) broadside ahead of the player's ship.
    private static Ship Place(int i, float z)
    {
        Ship(i).transform.position = new Vector3(0, 0, z);
        Ship(i).transform.rotation = Quaternion.Euler(0, 90, 0);
        return Ship(i);
    }

    /// <summary>
    /// Takes the weapon on spot 0 of the first option for the type and casts it to TurretInstance.
    /// </summary>
    private static TurretInstance Gun(Ship ship, ShipWeaponType type = ShipWeaponType.MainGun) =>
        (TurretInstance)ship.GetShipData().GetWeaponClassOptions(type, 0).GetSpot(0).GetCurretWeapon();

    private static List<Projectile> Fire(float x, float y, float z)
    {
        // Assumes new shells are appended, so skipping the earlier count leaves just this salvo.
        int n = Shells().Count;
        Gun(Ship(0)).Fire(new Vector3(x, y, z));
        return Shells().Skip(n).ToList();
    }

    [Theory]
    [InlineData(ShellType.ArmorPeacing, 300, 2, "mArmorPiercingColor")]
    [InlineData(ShellType.HiExplosive, 1, 1, "mHiExplosiveColor")]
    public void Fire_ShellPerBarrelFromStock_SeededSpread(ShellType type, int stock, int fired, string colour)
    {
        ShipShellsManager stockOf = Quiet().GetShipShellsManager();
        stockOf.SetShellsCountForEachType(stock);
        EngineHost.Set(stockOf, "mActiveShellType", type);
        List<Projectile> shells = Fire(0, 0, -3200);
        // Each shot uses up stock equal to the shells fired: armour-piercing with 300 fires 2 and
        // leaves 298, high-explosive with 1 fires 1 and leaves 0.
        Assert.Equal(new[] { fired, fired, stock - fired }, new[] { shells.Count, Trails().Count, stockOf.GetShellsCount(type) });
        Assert.All(shells, p => Assert.InRange(p.mTrail.mSpeed, 750f, 850f));
        // Spawning again with the same gun, type, time and target must give identical end points,
        // so the spread depends only on these inputs.
        Pm.SpawnProjectiles(Gun(Ship(0)), type, fired, GamePlaySyncronizedTimer.GetCurrentTime(), Vector3.zero, new Vector3(0, 0, -3200));
        Assert.Equal(shells.Select(p => p.mEnd), Shells().Skip(fired).Select(p => p.mEnd));
        EngineHost.RunFrame();
        // After one frame each shell owns 24 vertex colours and 36 triangle indices in the shared
        // mesh; two shells give 48 colours and 72 indices.
        Assert.All(Pm.GetComponent<MeshFilter>().mesh.colors.Take(24 * fired), c => Assert.Equal(Get<Color>(Pm, colour), c));
        Assert.Equal(36 * fired, Get<int>(Pm, "mLastTriangleIndex"));
    }

    [Theory]
    [InlineData(0f, 3f, -300f, 1, false)]
    [InlineData(40f, 6f, -300f, 0, true)]
    [InlineData(400f, 10f, -250f, 0, false)]
    public void Shell_DamagesHull_OnlyRicochetsOffDeck_ExplodesOnLand(float x, float y, float z, int hit, bool ricochet)
    {
        Ship player = Quiet(), enemy = Place(1, -300);
        List<Projectile> shells = Fire(x, y, z);
        EngineHost.RunFrames(12, 0.1f);
        // Each shell deals 75 times its multiplier, truncated to int, summed over the salvo; hit
        // is 0 for the deck and land cases.
        int damage = hit * shells.Sum(p => (int)(75 * p.mDamageMultiplier));
        StatisticsMainGuns guns = Stats.GetStatisticsMainGuns();
        // Enemy HP starts at 18000; the salvo's two hits each count once, two explosions appear in
        // every case, no sea splash, and one floating damage number per hull hit.
        Assert.Equal(new[] { 18000 - damage, damage, damage, 2 * hit, 2, 0, hit }, new[] { enemy.GetCurrentHP(), player.GetShipGamePlayData().GetDamageDone(),
            guns.mDamage, guns.mHits, Fx(Boom), Fx(Sea), GamePlayDamageFloatingPointsManager.Instance.transform.childCount });
        // mPlayUntil becomes non-negative only when the ricochet sound was started, which only the
        // deck case expects.
        Assert.Equal(ricochet, Get<float>(Get<AudioSource>(enemy.GetShipSounds(), "mRicochet"), "mPlayUntil") >= 0);
    }

    [Theory]
    [InlineData(GraphicsLevel.Min, 1)]
    [InlineData(GraphicsLevel.Medium, 2)]
    [InlineData(GraphicsLevel.Max, 3)]
    public void LongShot_PassesOwnShip_LosesBonus_SplashesAtSea(GraphicsLevel level, int rings)
    {
        Quiet(() => SavedData.Instance.SetInt(SaveKeys.GetGraphicsLevel(), (int)level));
        Projectile shell = Fire(0, 0, -3200)[0];
        // A long shot starts with 2.5 times damage and drops to 1 after 11 frames of 0.25 s.
        Assert.Equal(2.5f, shell.mDamageMultiplier);
        EngineHost.RunFrames(5, 0.25f);
        // Trail rings depend on graphics level, 24 triangle indices per ring: 24, 48 or 72.
        Assert.Equal(24 * rings, Get<int>(TrailsPm, "mLastTriangleIndex"));
        EngineHost.RunFrames(6, 0.25f);
        Assert.Equal(1f, shell.mDamageMultiplier);
        EngineHost.RunFrames(3, 0.25f);
        // The player's ship keeps its 10000 HP as the shell passes over it, and both shells end in
        // sea splashes.
        Assert.Equal(new[] { 10000, 2, 0 }, new[] { Ship(0).GetCurrentHP(), Fx(Sea), Fx(Boom) });
        Assert.Contains(shell.mTrail, Trails());
        EngineHost.RunFrames(6, 0.25f);
        // The trail stays active after the splash and is back in the pool 1.5 s later.
        Assert.Contains(shell.mTrail, Trails("mPool"));
    }

    [Theory]
    [InlineData(-200f, 4200f, true)]
    [InlineData(-200f, 4400f, false)]
    [InlineData(0f, 700f, false)]
    public void CanReach_Within5000AndClearOfIslands(float x, float z, bool reach)
    {
        TestScenes.StartBattle();
        // From z -700, a target at 4200 is 4900 away and reachable, one at 4400 is 5100 away and
        // not; the third target is only 1400 away, so its false comes from the island check.
        Assert.Equal(reach, Pm.ProjectileCanReachPosition(new Vector3(x, 0, -700), new Vector3(x, 0, z)));
    }

    [Theory]
    [InlineData(-300f, false, true)]
    [InlineData(-300f, true, false)]
    [InlineData(-2300f, false, false)]
    public void SecondaryCanShot_WhenFirstHitInRangeIsEnemy(float z, bool mateBetween, bool canShoot)
    {
        TestScenes.StartBattle();
        if (mateBetween) Place(4, -500);
        // The secondary gun may fire at the enemy at -300 unless the mate battleship is placed at
        // -500; at -2300 the enemy is out of range.
        Assert.Equal(canShoot, Pm.SecondaryCanShot(Gun(Ship(0), ShipWeaponType.SecondGun), Ship(0), Place(1, z)));
    }

    [Fact]
    public void LastShell_SinksEnemyOnce_FeedKillStatistics()
    {
        Ship player = Quiet(), enemy = Place(1, -300);
        // Leaves the enemy 1 HP of its 18000, so one salvo sinks it; the assertions check HP stops
        // at 0 and the kill is counted once.
        enemy.OnHit(player, ShipWeaponType.MainGun, 17999, Vector3.zero);
        Fire(0, 3, -300);
        EngineHost.RunFrames(8, 0.1f);
        Assert.Equal(new[] { (int)ShipState.Dead, 0, 1 }, new[] { (int)enemy.GetState(), enemy.GetCurrentHP(), Stats.GetStatisticsMainGuns().mKills });
        GamePlayFragMessage feed = GamePlayFragsIndicator.Instance.transform.GetChild(0).GetComponent<GamePlayFragMessage>();
        // Expects one feed message naming the player as killer and "Bot 1" as victim.
        Assert.Equal("1 Player>Bot 1", GamePlayFragsIndicator.Instance.MessagesCount() + " " + Text(feed, "mKiller") + ">" + Text(feed, "mKilled"));
        Assert.Equal("Bot 1", Text(GamePlayKillIndicator.Instance, "mName"));
    }

    [Theory]
    [InlineData(0, 1, ShipWeaponType.SecondGun, 1)]
    [InlineData(0, 2, ShipWeaponType.Torpedo, -1)]
    [InlineData(1, 0, ShipWeaponType.Torpedo, 0)]
    public void Sinking_CreditsKillerAndPlayerStats_PlayerSpectates(int killer, int victim, ShipWeaponType weapon, int sign)
    {
        Quiet();
        // Overkill by 500 HP, yet the expected damage is the victim's remaining HP; sign is 1 for
        // an enemy kill, -1 for friendly fire and 0 when the player is the victim.
        int hp = Ship(victim).GetCurrentHP(), own = sign < 0 ? 0 : 1, dead = victim == 0 ? 1 : 0;
        Ship(victim).OnHit(Ship(killer), weapon, hp + 500, Vector3.zero);
        object r = weapon == ShipWeaponType.SecondGun ? (object)Stats.GetStatisticsAntiShipGuns() : Stats.GetStatisticsTorpedoes();
        ShipGamePlayData data = Ship(killer).GetShipGamePlayData();
        // Friendly fire subtracts damage and a kill yet still counts a hit (sign squared), and
        // credits nothing to the killer's own data; a player death adds a death and switches to
        // spectating.
        Assert.Equal(new[] { sign * hp, sign, sign * sign, own * hp, own, dead, dead }, new[] { Get<int>(r, "mDamage"), Get<int>(r, "mKills"),
            Get<int>(r, "mHits"), data.GetDamageDone(), data.KilledShips(), Stats.GetStatisticsSkill().mDeaths, GamePlaySceneController.Instance.GetGamePlayState() == GamePlayState.Spectating ? 1 : 0 });
        Assert.Equal(sign < 0, Get<float>(GamePlayFriendlyFireWarning.Instance, "mLastFriendlyFire") == Time.time);
    }

    [Theory]
    [InlineData(ShipDieReason.TorpedoBomber, 1)]
    [InlineData(ShipDieReason.DiveBomber, 1)]
    [InlineData(ShipDieReason.InfluenceFire, 0)]
    [InlineData(ShipDieReason.InfluenceFlooding, 0)]
    public void ApplyStatistics_SavesSkillSumsOnce(ShipDieReason reason, int counted)
    {
        Quiet();
        Stats.OnDamaged(reason, 300, Ship(1));
        Stats.OnKill(reason, Ship(1));
        Stats.OnDamaged(ShipDieReason.MainGuns, 100, Ship(1));
        // Called twice to check sums are saved once: a counted reason saves 100 + 300 = 400 damage
        // and 1 kill, a fire or flooding reason only 100 and 0.
        Stats.ApplyStatistics();
        Stats.ApplyStatistics();
        Assert.Equal(new[] { 100 + 300 * counted, counted, GamePlaySceneController.Instance.SecondsInBattle() },
            new[] { "mDamage", "mKills", "mTime" }.Select(f => SavedData.Instance.GetInt(SaveKeys.GetStatistics("StatisticsSkill", f), 0)));
    }
}
