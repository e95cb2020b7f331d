/*
 * Unpacks just the UInt32 id of the user who came into the room.
 */
using System;

namespace Eldeto.Common
{
    public class WP_WPServe_UserComeInRoomEX : BasePacker
    {
        public UInt32 userID;

        protected override void unpackMsgBody()
        {
            unpackField(ref userID);
        }
    }
}
