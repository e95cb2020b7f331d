/*
 * Packs four Int32 fields in this order: iGameID, iServerID, rankNum and iReserved1; the last is
 * sent as 0 unless it is set.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_MatchRankReq : BasePacker
    {
        public Int32 iGameID;
        public Int32 iServerID;
        public Int32 rankNum;
        public Int32 iReserved1;

        protected override void packMsgBody()
        {
            packField(iGameID);
            packField(iServerID);
            packField(rankNum);
            packField(iReserved1);
        }
    }
}
