using System;
using System.Globalization;

/// <summary>Text formatting of numbers and times.</summary>
public static class StringUtils
{
    /// <summary>Thousands grouped with commas: 12345 gives "12,345".</summary>
    public static string GetFormatedInt(int value)
    {
        return value.ToString("N0", CultureInfo.InvariantCulture);
    }

    /// <summary>Minutes and seconds as mm:ss.</summary>
    public static string GetFormatedTimeSpan(TimeSpan span)
    {
        return string.Format("{0:00}:{1:00}", (int)span.TotalMinutes, span.Seconds);
    }
}
