/*
 * Outgoing reply that packs one 32-bit type value.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_Hal_RespondType : BasePacker
    {
        public Int32 iType;

        protected override void packMsgBody()
        {
            packField(iType);
        }
    }
}
