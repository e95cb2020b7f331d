/*
 * Reads a result code, an operation type exposed as EM_BIND_TYPE, and a 16-byte mobile number
 * string; Success means the code is 0.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_Bind_Mobile_Resp : BasePacker
    {
        private Int32 iRes;
        private Int32 iOperationType;
        public string MobileNumber;

        public bool Success { get { return iRes == 0; } }
        public EM_BIND_TYPE OperationType { get { return (EM_BIND_TYPE)iOperationType; } }

        protected override void unpackMsgBody()
        {
            unpackField(ref iRes);
            unpackField(ref iOperationType);
            unpackField(ref MobileNumber, 16);
        }
    }
}
