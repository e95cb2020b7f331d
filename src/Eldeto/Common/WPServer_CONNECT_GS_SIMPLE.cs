/*
 * Outgoing request holding a server IP, a port and a 16-bit game id; all three are set only
 * through the constructor and are packed in that order.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_CONNECT_GS_SIMPLE : BasePacker
    {
        private UInt32 dwIP;
        private UInt32 dwPort;
        private UInt16 wGameID;

        public WPServer_CONNECT_GS_SIMPLE(UInt32 ip, UInt32 port, UInt16 gameid)
        {
            dwIP = ip;
            dwPort = port;
            wGameID = gameid;
        }

        protected override void packMsgBody()
        {
            packField(dwIP);
            packField(dwPort);
            packField(wGameID);
        }
    }
}
