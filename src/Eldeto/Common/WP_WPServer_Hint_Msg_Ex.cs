/*
 * Works like WP_WPServer_Hint_Msg, but an Int32 flag is read before the 256-sized hint text.
 */
using System;

namespace Eldeto.Common
{
    public class WP_WPServer_Hint_Msg_Ex : BasePacker
    {
        public Int32 flag;
        public string HintString;

        protected override void unpackMsgBody()
        {
            unpackField(ref flag);
            unpackField(ref HintString, 256);
        }
    }
}
