/*
 * Outgoing request that packs a 32-bit user id and then a 16-bit game id.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_Get_JettonMoney : BasePacker
    {
        public UInt32 dwUserID;
        public UInt16 wGameID;

        protected override void packMsgBody()
        {
            packField(dwUserID);
            packField(wGameID);
        }
    }
}
