/// <summary>The player's ship in use and each ship's durability (default 100), kept in SavedData; created on first use.</summary>
public class PlayerShipsState
{
    private static PlayerShipsState sInstance;

    public static PlayerShipsState Instance
    {
        get
        {
            if (sInstance == null)
            {
                sInstance = new PlayerShipsState();
            }
            return sInstance;
        }
    }

    /// <summary>The saved ship in use, or the first of Ships.sShipsName.</summary>
    public string GetCurrentInUseShip()
    {
        return SavedData.Instance.GetString(SaveKeys.GetCurrentInUseShip(), Ships.sShipsName[0]);
    }

    public int GetDurability(string shipName)
    {
        return SavedData.Instance.GetInt(SaveKeys.GetShipDurability(shipName), 100);
    }

    public void SetDurability(string shipName, int value)
    {
        SavedData.Instance.SetInt(SaveKeys.GetShipDurability(shipName), value);
    }
}
