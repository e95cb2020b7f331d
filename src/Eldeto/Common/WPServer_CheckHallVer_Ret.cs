/*
 * Reads a single 32-bit result code from an incoming body.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_CheckHallVer_Ret : BasePacker
    {
        public Int32 iRes;

        protected override void unpackMsgBody()
        {
            unpackField(ref iRes);
        }
    }
}
