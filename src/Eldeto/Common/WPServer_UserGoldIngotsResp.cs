/*
 * Unpacks one Int32, the gold ingot count, as the whole body.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_UserGoldIngotsResp : BasePacker
    {
        public Int32 iGoldIngots;

        protected override void unpackMsgBody()
        {
            unpackField(ref iGoldIngots);
        }
    }
}
