using System;

namespace Eldeto.Common
{
    /// <summary>The match server sends the client to a game server.</summary>
    public class MatchSvr_ReqClientLogin_GS : BasePacker
    {
        public UInt32 dwIP;
        public UInt16 wPort;
        public UInt16 wServerid;

        protected override void unpackMsgBody()
        {
            unpackField(ref dwIP);
            unpackField(ref wPort);
            unpackField(ref wServerid);
        }
    }
}
