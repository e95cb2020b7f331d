/*
 * Reads a result code and a logo number; Success holds when the code is 0.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_ChangeLogo_Resp : BasePacker
    {
        private Int32 iRes;
        public Int32 iLogo;

        public bool Success { get { return iRes == 0; } }

        protected override void unpackMsgBody()
        {
            unpackField(ref iRes);
            unpackField(ref iLogo);
        }
    }
}
