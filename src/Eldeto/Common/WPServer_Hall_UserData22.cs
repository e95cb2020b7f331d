/*
 * Unpacks a list of per-user room placements: a UInt16 count, then that many nodes, each holding a
 * user id, a room id and a room station.
 */
using System;
using System.Collections.Generic;

namespace Eldeto.Common
{
    public class WPServer_Hall_UserData22_Node
    {
        public UInt32 _userID;
        public Int32 roomID;
        public Int32 roomStation;
    }

    public class WPServer_Hall_UserData22 : BasePacker
    {
        public List<WPServer_Hall_UserData22_Node> Items = new List<WPServer_Hall_UserData22_Node>();

        protected override void unpackMsgBody()
        {
            // A count of 0 leaves Items empty; Items is never cleared here, so unpacking the same
            // instance twice would append to the earlier nodes.
            UInt16 count = 0;
            unpackField(ref count);
            for (int i = 0; i < count; i++)
            {
                var node = new WPServer_Hall_UserData22_Node();
                unpackField(ref node._userID);
                unpackField(ref node.roomID);
                unpackField(ref node.roomStation);
                Items.Add(node);
            }
        }
    }
}
