/*
 * A lazily created plain singleton. It reads the saved map and weather choice, loads the battle's
 * map prefab from Resources with its weather data and spots, and keeps that instance for the rest
 * of the battle. GetCurrentMapInstance returns null until InstantiateMap has run.
 */
using UnityEngine;

/// <summary>
/// Current map and weather (saved) and the map instance of the running battle.
/// </summary>
public class MapsManager
{
    public const string sMapsPath = "Maps/";

    private static MapsManager sInstance;

    private MapInstance mCurrentMapInstance;

    public static MapsManager Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new MapsManager();
            }
            return sInstance;
        }
    }

    public Map GetCurrentMap()
    {
        // With no saved value, the first Map and Weather (value 0) are used.
        return (Map)SavedData.Instance.GetInt(SaveKeys.GetCurrentMap(), 0);
    }

    public Weather GetCurrentWeather()
    {
        return (Weather)SavedData.Instance.GetInt(SaveKeys.GetCurrentWeather(), 0);
    }

    public void InstantiateMap(Map map, Weather weather)
    {
        // Example: Archipelago loads Maps/Archipelago/Map, then the asset named after the weather,
        // then Maps/Archipelago/Spots.
        string path = sMapsPath + map + "/";
        mCurrentMapInstance = Object.Instantiate(Resources.Load<MapInstance>(path + "Map"));
        mCurrentMapInstance.Init(Resources.Load<MapData>(path + weather), Resources.Load<MapSpots>(path + "Spots"));
    }

    public MapInstance GetCurrentMapInstance()
    {
        return mCurrentMapInstance;
    }

    /// <summary>
    /// One player for every spawn point of the map.
    /// </summary>
    public int PlayersNeeded(Map map)
    {
        MapSpots spots = Resources.Load<MapSpots>(sMapsPath + map + "/Spots");
        return spots.SpotsCount(ShipTeam.PlayerTeam) + spots.SpotsCount(ShipTeam.EnemyTeam);
    }

    public Texture GetMapThumbnail(Map map)
    {
        return Resources.Load<Texture2D>(sMapsPath + map + "/Thumbnail");
    }
}
