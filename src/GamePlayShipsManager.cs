/*
 * Spawns the battle's ships and answers questions about them by team. SpawnShips places the
 * player's ship and then each offline bot, each at a spot chosen from its team's current ship
 * count, and tells the minimap and the ship type counter about each ship, then the scene
 * controller once all are spawned. Team queries filter the single ship list on each call, so team
 * indices follow spawn order.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton that spawns the battle's ships at the map spots and answers team queries; holds the bot level.
/// </summary>
public class GamePlayShipsManager : MonoBehaviour
{
    private static GamePlayShipsManager sInstance;

    [SerializeField] private GamePlayBotDifficultyLevel mBotLevel;

    private List<Ship> mShips = new List<Ship>();
    private Ship mPlayerShip;

    public static GamePlayShipsManager Instance
    {
        get
        {
            return sInstance;
        }
    }

    private void Awake()
    {
        sInstance = this;
    }

    /// <summary>
    /// The player's ship first (PlayerTeam), then offline ship i on the enemy team for even i and the player team for
    /// odd i; each takes its team's next map spot.
    /// </summary>
    public void SpawnShips()
    {
        MapSpots spots = MapsManager.Instance.GetCurrentMapInstance().GetMapSpots();
        int level = GameData.Instance.GetPlayerData().CurrentLevel();

        // The player's ship spawns before the bots, so it takes its team's spot 0, and mPlayerShip
        // is set before OnShipsSpawned runs.
        mPlayerShip = SpawnShip(PlayerShipsState.Instance.GetCurrentInUseShip(), new ShipGamePlayData(ShipTeam.PlayerTeam, true, "Player", level), spots);

        for (int i = 0; i < GamePlaySceneController.OfflineShipsCount(); i++)
        {
            // Example: with three offline ships, bots 0 and 2 join the enemy team and bot 1 the
            // player team, giving two ships a side.
            ShipTeam team = i % 2 == 0 ? ShipTeam.EnemyTeam : ShipTeam.PlayerTeam;
            SpawnShip(GamePlaySceneController.GetOfflineShip(i), new ShipGamePlayData(team, false, "Bot " + (i + 1), level), spots);
        }

        GamePlaySceneController.Instance.OnShipsSpawned();
    }

    private Ship SpawnShip(string shipName, ShipGamePlayData data, MapSpots spots)
    {
        ShipTeam team = data.GetTeam();
        // TeamShipsCount is read before the ship is added, so it equals the ship's index in its
        // team. The modulo wraps back to the first spot when a team has more ships than spots; for
        // example, a third ship with two spots reuses spot 0.
        Transform spot = spots.GetSpot(team, TeamShipsCount(team) % spots.SpotsCount(team));

        Ship ship = Instantiate(ShipsData.Instance.GetShipPrefab(shipName));
        ship.transform.position = spot.position;
        ship.transform.rotation = spot.rotation;
        ship.Init(data);
        mShips.Add(ship);

        GamePlayMinimap.Instance.OnShipSpawned(ship);
        GamePlayShipsTypesAndCount.Instance.OnShipSpawned(ship);
        return ship;
    }

    public Ship GetPlayerShip()
    {
        return mPlayerShip;
    }

    public int ShipsCount()
    {
        return mShips.Count;
    }

    public Ship GetShip(int index)
    {
        return mShips[index];
    }

    public int TeamShipsCount(ShipTeam team)
    {
        // FindAll builds a new list on every call and keeps spawn order, so index i in GetTeamShip
        // matches the i-th ship counted here.
        return mShips.FindAll(s => s.GetShipGamePlayData().GetTeam() == team).Count;
    }

    public Ship GetTeamShip(ShipTeam team, int index)
    {
        return mShips.FindAll(s => s.GetShipGamePlayData().GetTeam() == team)[index];
    }

    public int TeamAlivePlayers(ShipTeam team)
    {
        return mShips.FindAll(s => s.GetShipGamePlayData().GetTeam() == team && s.GetState() == ShipState.Fighting).Count;
    }

    public int PlayerTeamShipsCount()
    {
        return TeamShipsCount(ShipTeam.PlayerTeam);
    }

    public int EnemyTeamShipsCount()
    {
        return TeamShipsCount(ShipTeam.EnemyTeam);
    }

    public Ship GetPlayerTeamShip(int index)
    {
        return GetTeamShip(ShipTeam.PlayerTeam, index);
    }

    public Ship GetEnemyTeamShip(int index)
    {
        return GetTeamShip(ShipTeam.EnemyTeam, index);
    }

    public void OnBattleFinished()
    {
        foreach (Ship ship in mShips)
        {
            ship.GetShipPhysics().Stop();
        }
    }

    public GamePlayBotDifficultyLevel GetBotLevel()
    {
        return mBotLevel;
    }
}
