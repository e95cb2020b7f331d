using System;

/// <summary>The player's props, kept for one user.</summary>
public static class Props
{
    public static UInt32 UserId;

    public static void setData(UInt32 userId)
    {
        UserId = userId;
    }
}
