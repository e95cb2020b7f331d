/*
 * Pairs the quick registration request, which packs four fixed-size strings, with its reply, which
 * unpacks a result code and a 256-byte reason.
 */
using System;

namespace Eldeto.Common
{
    /// <summary>Quick registration request to the register server.</summary>
    public class WRServer_RegisterQuickly : BasePacker
    {
        public string Tgid;
        public string UserName;
        public string NickName;
        public string Password;

        protected override void packMsgBody()
        {
            // Tgid leads at 32; the three user fields reuse the login sizes, 37 for names and 33
            // for the password.
            packField(Tgid, 32);
            packField(UserName, 37);
            packField(NickName, 37);
            packField(Password, 33);
        }
    }

    public class WRServer_RegisterQuickly_Res : BasePacker
    {
        public Int32 iRes;
        /// <summary>
        /// Raw bytes whose length of 256 is the size unpackField fills; Info decodes them again on
        /// each read.
        /// </summary>
        private byte[] strInfo = new byte[256];

        public bool Success { get { return iRes == 0; } }
        /// <summary>The server's reason when registration failed.</summary>
        public string Info { get { return Utils.Utf8BytesToUtf8String(strInfo); } }

        protected override void unpackMsgBody()
        {
            unpackField(ref iRes);
            unpackField(strInfo);
        }
    }
}
