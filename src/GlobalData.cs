using Eldeto.Common;

/// <summary>State the scenes hand each other.</summary>
public static class GlobalData
{
    public class CurrentUserInfo
    {
        public string LoginName;
        public int Coin;
    }

    public static string PlatformName = string.Empty;
    public static string VerifyCode = string.Empty;
    /// <summary>The platform the account was last bound through; empty when none.</summary>
    public static string HasBindOtherAccount = string.Empty;
    /// <summary>The scene SceneManager.BackScenes returns to.</summary>
    public static string LastScenes = "Start";
    /// <summary>The reconnect data, kept for the gaming scene to read after it loads.</summary>
    public static MsgItem cutReturnData;
    public static bool has_enterroom;
    public static bool isStartGameScene;
    public static string bind_mobile_number = string.Empty;
    public static readonly CurrentUserInfo CurrentUser = new CurrentUserInfo();

    /// <summary>The sign-in channel number of a platform; 1 for the game's own accounts.</summary>
    public static int getChannelTypeIntValue(string platformName)
    {
        switch (platformName)
        {
            case "QQ":
                return 2;
            case "新浪微博":
                return 3;
            case "91_iOS":
                return 4;
            default:
                return 1;
        }
    }
}
