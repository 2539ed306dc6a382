using UnityEngine;

/// <summary>Error reporting: ThrowException throws, LogError logs.</summary>
public static class CSLog
{
    public static void ThrowException(string message)
    {
        throw new System.Exception(message);
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
