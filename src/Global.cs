using System;
using Eldeto.Common;

public static class Global
{
    /// <summary>The logged-in user's id.</summary>
    public static UInt32 CurrentUserId_uint
    {
        get { return HallLogic.m_selfinfo.dwUserID; }
    }

    /// <summary>Set when the login found the user still in a game, which the next scene resumes.</summary>
    public static bool bIsBreakReturn;
}
