using SmartLocalization;

/// <summary>Small shared helpers.</summary>
public static class Utils
{
    public static void Swap<T>(ref T a, ref T b)
    {
        T t = a;
        a = b;
        b = t;
    }

    /// <summary>The region's name from the language file, key "Region_&lt;code&gt;".</summary>
    public static string GetLocalizedRegion(CloudRegionCode region)
    {
        return LanguageManager.Instance.GetTextValue("Region_" + region);
    }
}
