/*
 * Reads a 32-bit result code and a 32-bit local IP from an incoming body; Success holds only when
 * the code is 0.
 */
using System;

namespace Eldeto.Common
{
    public class WCServer_Client_Request_Proxy_Ret : BasePacker
    {
        private Int32 iRes;
        public UInt32 localIP;

        public bool Success { get { return iRes == 0; } }

        protected override void unpackMsgBody()
        {
            unpackField(ref iRes);
            unpackField(ref localIP);
        }
    }
}
