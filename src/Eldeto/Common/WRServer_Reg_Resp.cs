/*
 * Unpacks a result code, where 0 means Success, and then the IsBoundMachineNumber flag, which is
 * read whatever the code is.
 */
using System;

namespace Eldeto.Common
{
    public class WRServer_Reg_Resp : BasePacker
    {
        public Int32 iRes;
        public bool IsBoundMachineNumber;

        public bool Success { get { return iRes == 0; } }

        protected override void unpackMsgBody()
        {
            unpackField(ref iRes);
            unpackField(ref IsBoundMachineNumber);
        }
    }
}
