/*
 * Reads the hall login reply: an Int32 result code, where only 0 counts as Success, then a failure
 * text unpacked with a size of 256.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_HallLogin_Ret : BasePacker
    {
        public Int32 iRes;
        public string FailInfo;

        public bool Success { get { return iRes == 0; } }

        protected override void unpackMsgBody()
        {
            unpackField(ref iRes);
            unpackField(ref FailInfo, 256);
        }
    }
}
