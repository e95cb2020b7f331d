namespace Eldeto.Common
{
    /// <summary>Where the client connects: the hall server and the register server.</summary>
    public static class Pub
    {
        public static string REGISTER_SERVER_IP;
        public static int REGISTER_SERVER_PORT;

        public static TIpPort CurrentIpPort { get; private set; }

        public static void SetCurrentIpPort(TIpPort ipPort)
        {
            CurrentIpPort = ipPort;
        }
    }
}
