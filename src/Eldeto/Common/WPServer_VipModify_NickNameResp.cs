/*
 * Unpacks one Int32 result; Success is true only when it is 0.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_VipModify_NickNameResp : BasePacker
    {
        public Int32 iResult;

        public bool Success { get { return iResult == 0; } }

        protected override void unpackMsgBody()
        {
            unpackField(ref iResult);
        }
    }
}
