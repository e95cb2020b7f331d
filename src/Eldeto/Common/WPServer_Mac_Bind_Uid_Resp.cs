/*
 * Unpacks one Int32 result code; Success holds only when that code is 0.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_Mac_Bind_Uid_Resp : BasePacker
    {
        public Int32 iRes;

        public bool Success { get { return iRes == 0; } }

        protected override void unpackMsgBody()
        {
            unpackField(ref iRes);
        }
    }
}
