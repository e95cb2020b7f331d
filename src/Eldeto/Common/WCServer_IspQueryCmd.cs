/*
 * Reads an incoming body made of two fixed-width strings of 256 and 32 bytes followed by four
 * 32-bit integers, in that order, which must match the sender's layout.
 */
using System;

namespace Eldeto.Common
{
    public class WCServer_IspQueryCmd : BasePacker
    {
        public string HttpCmd;
        public string IspIDName;
        public Int32 iWifiMobile;
        public Int32 iWifiUnicom;
        public Int32 iWifiTelcom;
        public Int32 iWifiTiecom;

        protected override void unpackMsgBody()
        {
            unpackField(ref HttpCmd, 256);
            unpackField(ref IspIDName, 32);
            unpackField(ref iWifiMobile);
            unpackField(ref iWifiUnicom);
            unpackField(ref iWifiTelcom);
            unpackField(ref iWifiTiecom);
        }
    }
}
