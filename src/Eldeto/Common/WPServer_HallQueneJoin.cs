/*
 * Packs bIsQuene, byReason and iMinMoney, in that order, into the outgoing body; the order of the
 * packField calls is the field order, so moving a line changes the layout.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_HallQueneJoin : BasePacker
    {
        public byte bIsQuene;
        public byte byReason;
        public Int32 iMinMoney;

        protected override void packMsgBody()
        {
            packField(bIsQuene);
            packField(byReason);
            packField(iMinMoney);
        }
    }
}
