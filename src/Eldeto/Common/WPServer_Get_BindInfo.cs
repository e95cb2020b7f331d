/*
 * Outgoing request whose body is a single 32-bit reserved value, zero unless set.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_Get_BindInfo : BasePacker
    {
        public UInt32 dwReserved1;

        protected override void packMsgBody()
        {
            packField(dwReserved1);
        }
    }
}
