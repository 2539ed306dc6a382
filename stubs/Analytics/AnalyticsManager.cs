// Stand-in for the analytics service: keeps each event as "name key=value ..." in Events and logs it.
using System.Collections.Generic;
using UnityEngine;

public class AnalyticsManager
{
    private static AnalyticsManager sInstance;

    public readonly List<string> Events = new List<string>();

    public static AnalyticsManager Instance
    {
        get
        {
            if (sInstance == null) sInstance = new AnalyticsManager();
            return sInstance;
        }
    }

    public void OneParameterEvent(string eventName, string key, object value)
    {
        Record(eventName, key, value);
    }

    public void ThreeParameterEvent(string eventName, string key1, object value1, string key2, object value2, string key3, object value3)
    {
        Record(eventName, key1, value1, key2, value2, key3, value3);
    }

    public void FourParameterEvent(string eventName, string key1, object value1, string key2, object value2, string key3, object value3, string key4, object value4)
    {
        Record(eventName, key1, value1, key2, value2, key3, value3, key4, value4);
    }

    private void Record(string eventName, params object[] pairs)
    {
        string e = eventName;
        for (int i = 0; i < pairs.Length; i += 2)
        {
            e += " " + pairs[i] + "=" + pairs[i + 1];
        }
        Events.Add(e);
        Debug.Log("Analytics: " + e);
    }
}
