/*
 * Unpacks a user id followed by a 16-byte mobile number field. strMobile decodes that field from
 * UTF-8 each time it is read.
 */
using System;

namespace Eldeto.Common
{
    /// <summary>The mobile number bound to a user.</summary>
    public class WPServer_Mobile_Bind_UserID : BasePacker
    {
        public UInt32 myUserID;
        private byte[] byMobile = new byte[16];

        public string strMobile { get { return Utils.Utf8BytesToUtf8String(byMobile); } }

        protected override void unpackMsgBody()
        {
            unpackField(ref myUserID);
            unpackField(byMobile);
        }
    }
}
