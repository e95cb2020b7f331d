/*
 * Reads a 32-bit user id followed by that user's 32-bit dashifeng value.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_Dashifeng_Update : BasePacker
    {
        public UInt32 dwUserID;
        public Int32 dashifeng;

        protected override void unpackMsgBody()
        {
            unpackField(ref dwUserID);
            unpackField(ref dashifeng);
        }
    }
}
