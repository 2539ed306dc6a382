/// <summary>Entry to the saved settings, statistics and player data; created on first use.</summary>
public class GameData
{
    private static GameData sInstance;

    private readonly Settings mSettings = new Settings();
    private readonly Statistics mStatistics = new Statistics();
    private readonly PlayerData mPlayerData = new PlayerData();

    public static GameData Instance
    {
        get
        {
            // Instance creates the object at first read. The three parts are built with it and are
            // then always returned as the same objects.
            if (sInstance == null)
            {
                sInstance = new GameData();
            }
            return sInstance;
        }
    }

    public Settings GetSettings()
    {
        return mSettings;
    }

    public Statistics GetStatistics()
    {
        return mStatistics;
    }

    public PlayerData GetPlayerData()
    {
        return mPlayerData;
    }
}
