namespace Eldeto.Common
{
    public class WCServer_CenterIPList : BasePacker
    {
        /// <summary>"ip:port" entries; TIpPort.Create takes the first.</summary>
        public string IpListString;

        protected override void unpackMsgBody()
        {
            unpackField(ref IpListString, 256);
        }
    }
}
