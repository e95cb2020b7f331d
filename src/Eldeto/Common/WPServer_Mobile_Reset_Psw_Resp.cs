/*
 * Unpacks a result code and a 33-byte field. PswMD5 decodes the field on each read, and Success
 * tests the code for zero. The field is unpacked even when the code is nonzero.
 */
using System;

namespace Eldeto.Common
{
    /// <summary>On success carries the new password's MD5.</summary>
    public class WPServer_Mobile_Reset_Psw_Resp : BasePacker
    {
        public Int32 iRes;
        private byte[] strPswMD5 = new byte[33];

        public bool Success { get { return iRes == 0; } }
        public string PswMD5 { get { return Utils.Utf8BytesToUtf8String(strPswMD5); } }

        protected override void unpackMsgBody()
        {
            unpackField(ref iRes);
            unpackField(strPswMD5);
        }
    }
}
