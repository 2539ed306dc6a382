/// <summary>
/// A ship's battle identity and score: team, local player or not, player name and level, damage done and kills.
/// </summary>
public class ShipGamePlayData
{
    private ShipTeam mTeam;
    private bool mIsLocalPlayer;
    private string mPlayerName;
    private int mPlayerLevel;
    private int mDamageDone;
    private int mKilledShips;

    public ShipGamePlayData(ShipTeam team, bool isLocalPlayer, string playerName, int playerLevel)
    {
        mTeam = team;
        mIsLocalPlayer = isLocalPlayer;
        mPlayerName = playerName;
        mPlayerLevel = playerLevel;
    }

    public ShipTeam GetTeam()
    {
        return mTeam;
    }

    public bool IsLocalPlayer()
    {
        return mIsLocalPlayer;
    }

    /// <summary>
    /// Offline every other ship is a bot; online they stand for the room's players until the room is lost.
    /// </summary>
    public bool IsBot()
    {
        return !mIsLocalPlayer && !GamePlaySceneController.IsOnline();
    }

    public string GetPlayerName()
    {
        return mPlayerName;
    }

    public int GetPlayerLevel()
    {
        return mPlayerLevel;
    }

    public int GetDamageDone()
    {
        return mDamageDone;
    }

    public void AddDamageDone(int damage)
    {
        mDamageDone += damage;
    }

    public int KilledShips()
    {
        return mKilledShips;
    }

    public void AddKill()
    {
        mKilledShips++;
    }
}
