namespace Eldeto.Common
{
    /// <summary>The user's extra data: profile, money and the customer xml.</summary>
    public class UserDataExInfo
    {
        public WPServer_UserData userData = new WPServer_UserData();
        public WPServer_CommonInfo_Res CommonInfo = new WPServer_CommonInfo_Res();
        public string XmlInfo = "";
    }
}
