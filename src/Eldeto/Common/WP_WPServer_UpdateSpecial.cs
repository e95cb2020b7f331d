/*
 * Has the same layout as WP_WPServer_RespExtraInfo: a UInt32 user id, then an Int64 i64Honour.
 */
using System;

namespace Eldeto.Common
{
    public class WP_WPServer_UpdateSpecial : BasePacker
    {
        public UInt32 userID;
        public Int64 i64Honour;

        protected override void unpackMsgBody()
        {
            unpackField(ref userID);
            unpackField(ref i64Honour);
        }
    }
}
