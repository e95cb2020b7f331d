namespace Eldeto.Common
{
    /// <summary>Hall notices whose bodies no caller reads: only their ids matter.</summary>
    public class WPServer_ProxyReg_Ret : BasePacker
    {
    }

    public class WPServer_CONNECT_GS_Simple_Ret : BasePacker
    {
    }

    public class WPServer_Hall_ServerInfo21 : BasePacker
    {
    }

    public class WPServer_Hal_ServerInfoEX : BasePacker
    {
    }

    public class WP_WPServe_CutUser_Return : BasePacker
    {
    }

    public class WP_WPServer_UserLeft : BasePacker
    {
    }

    public class WP_Bank_Server_Cut : BasePacker
    {
    }
}
