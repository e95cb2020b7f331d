/*
 * Unpacks an Int32 user id and the isChanged flag; unlike the other replies it has no result code
 * or Success property.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_PSWChange_Resp : BasePacker
    {
        public Int32 iUserID;
        public bool isChanged;

        protected override void unpackMsgBody()
        {
            unpackField(ref iUserID);
            unpackField(ref isChanged);
        }
    }
}
