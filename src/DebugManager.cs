using UnityEngine;

/// <summary>The game's log; Log formats only when arguments are given, so texts may hold braces.</summary>
public static class DebugManager
{
    public static void Log(string format, params object[] args)
    {
        Debug.Log(args.Length == 0 ? format : string.Format(format, args));
    }

    public static void LogWarning(string text)
    {
        Debug.LogWarning(text);
    }

    public static void LogErr(string text)
    {
        Debug.LogError(text);
    }
}
