// Stands in for the phone platform's sign-in and network SDK: it answers with what its caller set.
using UnityEngine;

public static class PlatformHelper
{
    /// <summary>The token a platform sign-in hands back; empty means the player cancelled.</summary>
    public static string LoginToken = string.Empty;
    /// <summary>The platform's third-party parameters, a JSON text such as {"payCode":"7"}.</summary>
    public static string ThirdParameters;
    /// <summary>The sign-in type; empty for the game's own accounts.</summary>
    public static string LoginType = string.Empty;
    /// <summary>The network kind, an EM_NET_TYPE value.</summary>
    public static int NetWork = (int)EM_NET_TYPE.MOBILE;
    /// <summary>The last login response the game handed to the platform.</summary>
    public static string LoginResponse;

    public static void CommonLogin(int channel, string objName, string method, string flag)
    {
        Login(objName, method, flag);
    }

    public static void Login(string objName, string method, string flag)
    {
        GameObject.Find(objName).SendMessage(method, LoginToken);
    }

    public static string GetThirdParameters()
    {
        return ThirdParameters;
    }

    public static string GetLoginType()
    {
        return LoginType;
    }

    public static int getNetWork()
    {
        return NetWork;
    }

    public static void setLoginResponse(string info)
    {
        LoginResponse = info;
    }
}
