/*
 * Reads one 32-bit type value sent by the server.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_Hal_RequestType : BasePacker
    {
        public Int32 iType;

        protected override void unpackMsgBody()
        {
            unpackField(ref iType);
        }
    }
}
