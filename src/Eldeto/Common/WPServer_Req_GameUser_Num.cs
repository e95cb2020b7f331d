/*
 * Packs a single UInt16 game id as the whole request body.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_Req_GameUser_Num : BasePacker
    {
        public UInt16 wGameID;

        protected override void packMsgBody()
        {
            packField(wGameID);
        }
    }
}
