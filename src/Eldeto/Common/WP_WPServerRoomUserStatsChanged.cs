using System;

namespace Eldeto.Common
{
    /// <summary>A user's state in the room changed; the station counts from 1.</summary>
    public class WP_WPServerRoomUserStatsChanged : BasePacker
    {
        public UInt32 dwUserid;
        public bool IsChangedRoomStation;
        public byte byRoomStation;

        protected override void unpackMsgBody()
        {
            unpackField(ref dwUserid);
            unpackField(ref IsChangedRoomStation);
            unpackField(ref byRoomStation);
        }
    }
}
