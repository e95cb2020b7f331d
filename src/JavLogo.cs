using System;
using System.Collections.Generic;

/// <summary>Player head images cached by user id.</summary>
public static class JavLogo
{
    public static readonly Dictionary<UInt32, byte[]> Cache = new Dictionary<UInt32, byte[]>();

    public static void deleteCacheData()
    {
        Cache.Clear();
    }
}
