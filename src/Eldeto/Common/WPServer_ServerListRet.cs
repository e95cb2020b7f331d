/*
 * Unpacks the room list: a UInt16 count, then for each room its game id, match flag, act id, a
 * 32-sized name, current and maximum users, flag id, address and port. Every field is read for
 * every room in this order, so changing a field's type or position misreads all the rooms after
 * it.
 */
using System;
using System.Collections.Generic;

namespace Eldeto.Common
{
    public class ServerNode
    {
        public UInt16 wGameID;
        public bool isMatchRoom;
        public UInt16 wActID;
        public string ServerName;
        public UInt16 wUsers;
        public UInt16 wMaxUsers;
        public UInt16 wFlagId;
        /// <summary>
        /// dwIP stays the raw 32-bit value that was unpacked; nothing here turns it into an
        /// address.
        /// </summary>
        public UInt32 dwIP;
        public UInt32 dwPort;

        /// <summary>The flag's value is the room's money type.</summary>
        public EM_MONEY_TYPE GetMoneyType(UInt16 flag)
        {
            // Uses only its argument and not this node's wFlagId, so the caller has to pass the
            // flag to convert.
            return (EM_MONEY_TYPE)flag;
        }
    }

    public class WPServer_ServerListRet : BasePacker
    {
        public List<ServerNode> Items = new List<ServerNode>();

        protected override void unpackMsgBody()
        {
            UInt16 count = 0;
            unpackField(ref count);
            for (int i = 0; i < count; i++)
            {
                var node = new ServerNode();
                unpackField(ref node.wGameID);
                unpackField(ref node.isMatchRoom);
                unpackField(ref node.wActID);
                // ServerName is the only sized field in a node, at 32.
                unpackField(ref node.ServerName, 32);
                unpackField(ref node.wUsers);
                unpackField(ref node.wMaxUsers);
                unpackField(ref node.wFlagId);
                unpackField(ref node.dwIP);
                unpackField(ref node.dwPort);
                Items.Add(node);
            }
        }
    }
}
