/// <summary>The SavedData key strings.</summary>
public static class SaveKeys
{
    /// <summary>
    /// Each returned text is a stored key, so changing one orphans any value already saved under
    /// the old string.
    /// </summary>
    public static string GetGamePlayGameInfoGlowingDisabled() { return "GamePlayGameInfoGlowingDisabled"; }
    public static string GetPremiumShopDialySalyDay() { return "PremiumShopDialySalyDay"; }
    public static string GetPremiumShopDialySalyDayReal() { return "PremiumShopDialySalyDayReal"; }

    public static string GetFogEnabled() { return "FogEnabled"; }
    /// <summary>
    /// Settings reads this key as an int in hundredths with a default of 100, i.e. a volume of 1.0.
    /// </summary>
    public static string GetSFXVolume() { return "SFXVolume"; }
    public static string GetSensitivity() { return "Sensitivity"; }
    public static string GetControlType() { return "ControlType"; }
    public static string GetLanguage() { return "Language"; }
    public static string GetGraphicsLevel() { return "GraphicsLevel"; }

    public static string GetPlayerLevel() { return "PlayerLevel"; }
    public static string GetCurrentInUseShip() { return "CurrentInUseShip"; }
    /// <summary>
    /// One key per ship; e.g. shipName "Cruiser" gives "ShipDurability_Cruiser".
    /// </summary>
    public static string GetShipDurability(string shipName) { return "ShipDurability_" + shipName; }

    public static string GetCurrentMap() { return "CurrentMap"; }
    public static string GetCurrentWeather() { return "CurrentWeather"; }
    /// <summary>
    /// One key per product; e.g. a product named "Gold" gives "PremiumProductCount_Gold".
    /// </summary>
    public static string GetPremiumProductCount(string productName) { return "PremiumProductCount_" + productName; }

    /// <summary>Saved total of one field of a statistics record, e.g. "Statistics_StatisticsSkill_mKills".</summary>
    public static string GetStatistics(string record, string field) { return "Statistics_" + record + "_" + field; }
}
