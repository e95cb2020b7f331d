/*
 * Unpacks one Int32 result code; Success is true only for 0, and any other value counts as
 * failure.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_New_Bind_Mobile_Resp : BasePacker
    {
        public Int32 iRes;

        public bool Success { get { return iRes == 0; } }

        protected override void unpackMsgBody()
        {
            unpackField(ref iRes);
        }
    }
}
