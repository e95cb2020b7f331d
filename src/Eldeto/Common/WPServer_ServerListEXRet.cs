/*
 * Unpacks the extended room list: a UInt16 count, then for each room its server id, level, rule
 * id, field type, box flag and box number. The field type arrives as an Int32 and is cast to
 * EM_FIELD_TYPE, and NNRuleID casts the stored rule id in the same way; neither is checked against
 * the enum's defined members.
 */
using System;
using System.Collections.Generic;

namespace Eldeto.Common
{
    public class ServerNodeEX
    {
        public UInt16 wServerID;
        public Int32 Level;
        public Int32 nnRuleId;
        public EM_FIELD_TYPE FieldType;
        public bool IsBox;
        public byte bBoxSn;

        public EM_NNRuleID NNRuleID { get { return (EM_NNRuleID)nnRuleId; } }
    }

    public class WPServer_ServerListEXRet : BasePacker
    {
        public List<ServerNodeEX> Items = new List<ServerNodeEX>();

        protected override void unpackMsgBody()
        {
            UInt16 count = 0;
            unpackField(ref count);
            for (int i = 0; i < count; i++)
            {
                var node = new ServerNodeEX();
                // A local Int32 receives the raw value because the node stores the enum type,
                // which is never passed to unpackField.
                Int32 fieldType = 0;
                unpackField(ref node.wServerID);
                unpackField(ref node.Level);
                unpackField(ref node.nnRuleId);
                unpackField(ref fieldType);
                node.FieldType = (EM_FIELD_TYPE)fieldType;
                unpackField(ref node.IsBox);
                unpackField(ref node.bBoxSn);
                Items.Add(node);
            }
        }
    }
}
