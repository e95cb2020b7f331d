/*
 * Reads a 16-bit count followed by that many pairs of server id and user count into Items, in wire
 * order; a count of zero leaves Items empty.
 */
using System;
using System.Collections.Generic;

namespace Eldeto.Common
{
    public class GS_NUM_NODE
    {
        public Int32 iServerID;
        public Int32 iUserNum;
    }

    public class WPServer_GSUser_Resp : BasePacker
    {
        public List<GS_NUM_NODE> Items = new List<GS_NUM_NODE>();

        protected override void unpackMsgBody()
        {
            UInt16 count = 0;
            unpackField(ref count);
            for (int i = 0; i < count; i++)
            {
                var node = new GS_NUM_NODE();
                unpackField(ref node.iServerID);
                unpackField(ref node.iUserNum);
                Items.Add(node);
            }
        }
    }
}
