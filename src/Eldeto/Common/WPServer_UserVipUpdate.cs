/*
 * Unpacks vipId and then vipExpired as two Int32 fields, in that order.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_UserVipUpdate : BasePacker
    {
        public Int32 vipId;
        public Int32 vipExpired;

        protected override void unpackMsgBody()
        {
            unpackField(ref vipId);
            unpackField(ref vipExpired);
        }
    }
}
