/// <summary>The player's progress read from SavedData.</summary>
public class PlayerData
{
    /// <summary>The player's level; 1 until one is saved.</summary>
    public int CurrentLevel()
    {
        return SavedData.Instance.GetInt(SaveKeys.GetPlayerLevel(), 1);
    }
}
