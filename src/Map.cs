using SmartLocalization;

/// <summary>
/// Map ids; each has a prefab, a MapData per weather, spots and a thumbnail under Resources/Maps/<id>/.
/// </summary>
public enum Map
{
    Archipelago,
    Strait
}

public static class MapMethods
{
    public static string GetTranslatedName(this Map map)
    {
        return LanguageManager.Instance.GetTextValue("Map" + map);
    }
}
