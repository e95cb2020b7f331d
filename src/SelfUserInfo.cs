using System;
using Eldeto.Common;
using UnityEngine;

/// <summary>The signed-in account: what the login screens typed or got back, saved on this device.</summary>
public static class SelfUserInfo
{
    public static string Username = string.Empty;
    public static string Password = string.Empty;
    /// <summary>The password hash a third-party login hands back.</summary>
    public static string Password_Other = string.Empty;
    public static UInt32 UserId;
    public static UInt32 ServerId;
    public static byte Logo;
    public static byte Sex;
    public static string NickName = string.Empty;

    public static void setUserInfo(WPServer_Login_UserData data)
    {
        UserId = data._userID;
        ServerId = data.serverID;
        Logo = data.userLogo;
        Sex = data.bSex;
        NickName = data.NickName;
    }

    public static void saveLocalUserInfo()
    {
        PlayerPrefs.SetString("Username", Username);
        PlayerPrefs.SetString("Password", Password);
        PlayerPrefs.SetString("Password_Other", Password_Other);
        PlayerPrefs.SetString("UserId", UserId.ToString());
        PlayerPrefs.Save();
    }
}
