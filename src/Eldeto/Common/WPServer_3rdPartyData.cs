/*
 * Three incoming third-party login packets. Proxy reads a state byte, a 37-byte name and a 33-byte
 * password hash; Common reads a state byte and a 256-byte info string; Special reads exactly
 * Common's layout under its own id.
 */
using System;

namespace Eldeto.Common
{
    /// <summary>The account the server keeps for a third-party login.</summary>
    public class WPServer_3rdPartyData_Proxy : BasePacker
    {
        public byte byState;
        private byte[] strName = new byte[37];
        private byte[] strPswMd5 = new byte[33];

        /// <summary>
        /// The bytes are converted from UTF-8 every time the property is read, not once at unpack.
        /// </summary>
        public string Name { get { return Utils.Utf8BytesToUtf8String(strName); } }
        public string PswMd5 { get { return Utils.Utf8BytesToUtf8String(strPswMd5); } }

        protected override void unpackMsgBody()
        {
            unpackField(ref byState);
            unpackField(strName);
            unpackField(strPswMd5);
        }
    }

    public class WPServer_3rdPartyData_Common : BasePacker
    {
        public byte byState;
        private byte[] strInfo = new byte[256];

        public string Info { get { return Utils.Utf8BytesToUtf8String(strInfo); } }

        protected override void unpackMsgBody()
        {
            unpackField(ref byState);
            unpackField(strInfo);
        }
    }

    /// <summary>The platform's own login answer, handed back to the platform.</summary>
    public class WPServer_3rdPartyData_Special : WPServer_3rdPartyData_Common
    {
    }
}
