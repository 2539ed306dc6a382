/*
 * Checks bot torpedo targeting and fan throwing by difficulty, torpedo flight and hits, gun
 * aiming, and routes around islands. Battle resets the scenes, chooses a map, starts a battle,
 * writes the private bot level and runs one frame. It then keeps one torpedo-carrying enemy bot,
 * the player and an optional player-team mate, and sinks every other ship. Positions are forced
 * afterwards and the bot is stopped, so every case starts from fixed coordinates. Most checks read
 * private fields through Get, so they depend on those field names.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using L = GamePlayBotDifficultyLevel;
using W = ShipWeaponType;

public class BotsTests
{
    /// <summary>
    /// Set by Battle and compared with Unity's object truth test, so each takes the first fitting
    /// ship; xUnit builds a new instance per test, so they start empty.
    /// </summary>
    private Ship mBot, mPlayer, mMate;

    // Bots go with three ships fighting: an enemy bot with torpedoes at (-800,0,-700) heading north, the player
    // and a player-team bot if mate is set.
    private GamePlayBot Battle(L level, Vector3 player, Vector3? mate, Map map = Map.Archipelago)
    {
        TestScenes.Reset();
        SavedData.Instance.SetInt(SaveKeys.GetCurrentMap(), (int)map);
        Program.StartBattle();
        GamePlayShipsManager ships = GamePlayShipsManager.Instance;
        // The level goes into the manager's private mBotLevel before the first frame runs.
        EngineHost.Set(ships, "mBotLevel", level);
        EngineHost.RunFrame();
        mPlayer = ships.GetPlayerShip();
        // Starts at 1 to skip the player. The first enemy with a torpedo option becomes mBot, the
        // first player-team ship becomes mMate only when a mate position is given, and every other
        // ship hits itself for 100000 so it leaves the fight.
        for (int i = 1; i < ships.ShipsCount(); i++)
        {
            Ship s = ships.GetShip(i);
            bool enemy = s.GetShipGamePlayData().GetTeam() == ShipTeam.EnemyTeam;
            if (enemy && !mBot && s.GetShipData().WeaponClassOptionsCount(W.Torpedo) > 0) mBot = s;
            else if (!enemy && !mMate && mate != null) mMate = s;
            else s.OnHit(s, W.MainGun, 100000, Vector3.zero);
        }
        Place(mBot, new Vector3(-800, 0, -700));
        Place(mPlayer, player);
        if (mMate) Place(mMate, mate.Value);
        // Stops the bot at its forced position before two 0.05 s frames let the bot take the new
        // layout into account.
        mBot.GetShipPhysics().Stop();
        EngineHost.RunFrames(2, 0.05f);
        return mBot.GetComponent<GamePlayBot>();
    }

    private static void Place(Ship s, Vector3 p)
    {
        s.transform.position = p;
        s.transform.rotation = Quaternion.identity;
    }

    private static T Get<T>(object o, string f) => EngineHost.Get<T>(o, f);
    private static GamePlayBotTorpedoes Torpedoes(GamePlayBot bot) => Get<GamePlayBotTorpedoes>(bot, "mTorpedoes");
    /// <summary>
    /// Compass heading in degrees from Atan2(x, z): (0,0,1) gives 0, (1,0,0) gives 90 and (-1,0,0)
    /// gives -90.
    /// </summary>
    private static float Yaw(Vector3 d) => (float)(System.Math.Atan2(d.x, d.z) * 180 / System.Math.PI);
    /// <summary>
    /// Weapon on spot i of the ship's first torpedo option.
    /// </summary>
    private static TorpedoInstance Launcher(Ship ship, int i) =>
        (TorpedoInstance)ship.GetShipData().GetWeaponClassOptions(W.Torpedo, 0).GetSpot(i).GetCurretWeapon();
    /// <summary>
    /// Torpedoes in the manager's list whose owner is the given ship.
    /// </summary>
    private static List<Torpedo> Flying(Ship owner) =>
        Get<List<Torpedo>>(GamePlayTorpedoesManager.Instance, "mTorpedoes").FindAll(t => t.mOwnerShip == owner);

    /// <summary>
    /// Each level fixes a target-check interval, an aim error bound and a delay range before the
    /// next throw. The player sits 400 units east of the bot, and frames of 0.05 s run until a fan
    /// appears or the interval runs out. The middle torpedo must point within maxError (+0.01) of
    /// the launcher-to-player heading, and i = 0 and i = 2 must sit at -2 and +2 degrees from it.
    /// </summary>
    [Theory]
    [InlineData(L.NotSet, 8f, 10f, 5f, 8f)]
    [InlineData(L.Beginner, 4f, 5f, 3f, 5f)]
    [InlineData(L.Experienced, 2f, 3f, 1.5f, 3f)]
    [InlineData(L.Pro, 0.5f, 0f, 1f, 1.5f)]
    public void Bot_ThrowsOneNarrowFanAtEnemyInReach_ByLevelRules(L level, float interval, float maxError, float minDelay, float maxDelay)
    {
        GamePlayBotTorpedoes bot = Torpedoes(Battle(level, new Vector3(-400, 0, -700), new Vector3(-1000, 0, -700)));
        float start = Time.time;
        while (Flying(mBot).Count == 0 && Time.time < start + interval) EngineHost.RunFrame(0.05f);
        List<Torpedo> fan = Flying(mBot);
        Assert.Equal(3, fan.Count);
        Assert.InRange(Get<float>(bot, "mNextTargetCheckTime") - Time.time, 0f, interval);
        Assert.InRange(Get<float>(bot, "mNextThrowTime") - Time.time, minDelay, maxDelay);
        float yaw = Yaw(fan[1].mDirection);
        Assert.InRange(Mathf.Abs(MyMath.GetLookAngle(Yaw(mPlayer.transform.position - Launcher(mBot, 0).transform.position), yaw)), 0f, maxError + 0.01f);
        for (int i = 0; i < 3; i += 2) Assert.Equal(2f * (i - 1), MyMath.GetLookAngle(yaw, Yaw(fan[i].mDirection)), 3);
    }

    /// <summary>
    /// Physics is disabled so the player stays put while its speed field reads 36. After 17 frames
    /// of 0.5 s, NotSet and Beginner have the player as target 0, while Experienced and Pro,
    /// checking the lead point behind the island, have none.
    /// </summary>
    [Theory]
    [InlineData(L.NotSet, true)]
    [InlineData(L.Beginner, true)]
    [InlineData(L.Experienced, false)]
    [InlineData(L.Pro, false)]
    public void Bot_ChecksReachToEnemyOrItsLeadPoint_ByLevel(L level, bool targeted)
    {
        // The player sails north at 36 in open water; its lead point is behind the central island.
        GamePlayBot bot = Battle(level, new Vector3(0, 0, -500), null);
        EngineHost.Set(mPlayer.GetShipPhysics(), "mSpeed", 36f);
        mPlayer.GetShipPhysics().enabled = false;
        EngineHost.RunFrames(17, 0.5f);
        Assert.Equal(targeted ? mPlayer : null, Get<List<Ship>>(Torpedoes(bot), "mTargets")[0]);
    }

    /// <summary>
    /// The player is 300 units north of the bot. Once the mate appears as target 1, sinking it
    /// clears that slot within one 0.05 s frame and sets the next check 0.5 s ahead; the three
    /// torpedoes already thrown keep flying.
    /// </summary>
    [Fact]
    public void Bot_DropsTargetThatStopsFighting()
    {
        GamePlayBotTorpedoes bot = Torpedoes(Battle(L.Pro, new Vector3(-800, 0, -400), new Vector3(-1000, 0, -700)));
        List<Ship> targets = Get<List<Ship>>(bot, "mTargets");
        Launcher(mBot, 1).Throw(180, TorpedoSpreadType.Narrow);
        for (int i = 0; i < 20 && !targets[1]; i++) EngineHost.RunFrame(0.05f);
        Assert.Same(mMate, targets[1]);
        mMate.OnHit(mMate, W.MainGun, 100000, Vector3.zero);
        EngineHost.RunFrame(0.05f);
        Assert.Null(targets[1]);
        Assert.Equal(Time.time + 0.5f, Get<float>(bot, "mNextTargetCheckTime"), 3);
        Assert.Equal(3, Flying(mBot).Count);
    }

    /// <summary>
    /// Fans spread 6 degrees per torpedo when Wide and 2 when Narrow, so yaw 270 Wide gives 264,
    /// 270 and 276. mRange is overwritten before the throw. flyingAt and goneAt become 0.1 s frame
    /// counts, so 1.5 and 2 give 15 then 5 frames. Damage must equal hits times the level's damage.
    /// </summary>
    [Theory]
    [InlineData(270f, TorpedoSpreadType.Wide, 2500f, 5f, 8f, 3)]
    [InlineData(331f, TorpedoSpreadType.Narrow, 2500f, 4.5f, 6f, 0)]
    [InlineData(180f, TorpedoSpreadType.Narrow, 100f, 1.5f, 2f, 0)]
    public void Torpedoes_FanOutAndEndOnFirstHullLandOrRange(float yaw, TorpedoSpreadType spread, float range, float flyingAt, float goneAt, int hits)
    {
        Battle(L.Experienced, new Vector3(-400, 0, -700), new Vector3(-1000, 0, -700));
        TorpedoInstance launcher = Launcher(mPlayer, 1);
        EngineHost.Set(launcher.GetLevel(), "mRange", range);
        launcher.Throw(yaw, spread);
        List<Torpedo> fan = Flying(mPlayer);
        for (int i = 0; i < 3; i++)
            Assert.Equal(0f, MyMath.GetLookAngle(yaw + (i - 1) * (spread == TorpedoSpreadType.Wide ? 6 : 2), Yaw(fan[i].mDirection)), 3);
        EngineHost.RunFrames((int)(flyingAt * 10), 0.1f);
        Assert.Equal(3, Flying(mPlayer).Count);
        EngineHost.RunFrames((int)((goneAt - flyingAt) * 10), 0.1f);
        Assert.Empty(Flying(mPlayer));
        StatisticsTorpedoes stats = Get<StatisticsTorpedoes>(GamePlayStatistics.Instance, "mStatisticsTorpedoes");
        Assert.Equal(hits, stats.mHits);
        Assert.Equal(hits * launcher.GetLevel().GetDamage(), stats.mDamage);
    }

    /// <summary>
    /// The first pair is 1800 apart along z = -900 and can be reached; the second is 2600 apart on
    /// the same line and cannot; the third is 1800 apart along z = 0 and cannot.
    /// </summary>
    [Fact]
    public void TorpedoCanReachPosition_NeedsRangeAndNoLandBetween()
    {
        TestScenes.StartBattle();
        GamePlayTorpedoesManager t = GamePlayTorpedoesManager.Instance;
        Assert.True(t.TorpedoCanReachPosition(new Vector3(-900, 0, -900), new Vector3(900, 0, -900)));
        Assert.False(t.TorpedoCanReachPosition(new Vector3(-1500, 0, -900), new Vector3(1100, 0, -900)));
        Assert.False(t.TorpedoCanReachPosition(new Vector3(-900, 0, 0), new Vector3(900, 0, 0)));
    }

    /// <summary>
    /// Near: the player is 400 east and a mate 800 north. Far: the player is 1700 north with no
    /// mate. Main guns have always fired (CanFire false), secondary guns only in the near case.
    /// Every gun that fired must point its trunk at its target to one decimal: the player for main
    /// guns, and for secondary guns the player if SecondaryCanShot allows it, otherwise the mate.
    /// In the far case the secondary guns are ready, so no target is read.
    /// </summary>
    [Theory]
    [InlineData(-400f, -700f, true)]
    [InlineData(-800f, 1000f, false)]
    public void Bot_FiresReloadedGunsAtNearestEnemyInReach(float x, float z, bool near)
    {
        Battle(L.Experienced, new Vector3(x, 0, z), near ? new Vector3(-800, 0, 100) : (Vector3?)null);
        foreach (W type in new[] { W.MainGun, W.SecondGun })
        {
            ShipWeaponClassOptions guns = mBot.GetShipData().GetWeaponClassOptions(type, 0);
            for (int i = 0; i < guns.SpotsCount(); i++)
            {
                TurretInstance gun = (TurretInstance)guns.GetSpot(i).GetCurretWeapon();
                Transform trunk = Get<Transform>(gun, "mTrunk");
                Assert.Equal(type == W.MainGun || near, !gun.CanFire());
                Ship target = type == W.MainGun || ProjectilesManager.Instance.SecondaryCanShot(gun, mBot, mPlayer) ? mPlayer : mMate;
                if (!gun.CanFire()) Assert.Equal(0f, MyMath.GetLookAngle(Yaw(target.transform.position - trunk.position), trunk.eulerAngles.y), 1);
            }
        }
    }

    /// <summary>
    /// The route must end near the player at (-800, 0, 700), and every point must be valid and lie
    /// 1..60 units from the one before. After physics is switched back on, 300 frames of 0.1 s must
    /// bring the bot over 100 units closer to the route end.
    /// </summary>
    [Fact]
    public void Bot_SailsRouteAroundIslandToNearEnemy()
    {
        GamePlayBot bot = Battle(L.Experienced, new Vector3(-800, 0, 700), null, Map.Strait);
        MapPathFinder finder = MapsManager.Instance.GetCurrentMapInstance().GetMapPathFinder();
        MapPathFinderRoute route = Get<MapPathFinderRoute>(bot, "mRoute");
        Vector3 end = route.GetPoint(route.PointsCount() - 1);
        Assert.InRange(end.x, -1000f, -480f);
        Assert.InRange(end.z, 380f, 1000f);
        for (int i = 1; i < route.PointsCount(); i++)
        {
            Assert.True(finder.IsPositionValid(route.GetPoint(i)));
            Assert.InRange(Vector3.Distance(route.GetPoint(i), route.GetPoint(i - 1)), 1f, 60f);
        }
        mBot.GetShipPhysics().enabled = true;
        Vector3 from = mBot.transform.position;
        EngineHost.RunFrames(300, 0.1f);
        Vector3 to = mBot.transform.position;
        Assert.True(finder.IsPositionValid(to));
        Assert.True(Vector3.Distance(to, end) < Vector3.Distance(from, end) - 100);
    }

    [Fact]
    public void Bot_SailsFromShoreRoundIslandWithoutEnteringBlockedCells()
    {
        // Island3 spans x -675..-525, z -425..-275; the bot lies off its south shore heading east, the player beyond it.
        GamePlayBot bot = Battle(L.NotSet, new Vector3(-800, 0, 300), null);
        MapPathFinder finder = MapsManager.Instance.GetCurrentMapInstance().GetMapPathFinder();
        mBot.transform.position = new Vector3(-600, 0, -460);
        mBot.transform.rotation = Quaternion.Euler(0, 90, 0);
        // Setting the next route time to 0 puts it in the past, so a route is due at once; the
        // large HP keeps the player afloat for the whole 60 s run.
        EngineHost.Set(bot, "mNextRouteTime", 0f);
        EngineHost.Set(mPlayer, "mCurrentHP", 1000000);
        mBot.GetShipPhysics().enabled = true;
        // 600 frames of 0.1 s, checking every frame that the bot never stands in an invalid cell;
        // ending north of z = -275 means it passed the island.
        for (int i = 0; i < 600; i++)
        {
            EngineHost.RunFrame(0.1f);
            Assert.True(finder.IsPositionValid(mBot.transform.position));
        }
        Assert.True(mBot.transform.position.z > -275);
    }

    /// <summary>
    /// The four levels are spread evenly: NotSet 0, Beginner 1/3, Experienced 2/3 and Pro 1,
    /// compared to 3 decimals.
    /// </summary>
    [Theory]
    [InlineData(L.NotSet, 0f)]
    [InlineData(L.Beginner, 0.3333f)]
    [InlineData(L.Experienced, 0.6667f)]
    [InlineData(L.Pro, 1f)]
    public void GetAsRatio_SpreadsLevelsFromZeroToOne(L level, float ratio)
    {
        Assert.Equal(ratio, level.GetAsRatio(), 3);
    }
}
