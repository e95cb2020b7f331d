/*
 * Unpacks room score limits as one node of server id, minimum score and maximum score after
 * another, with no count in front.
 */
using System;
using System.Collections.Generic;

namespace Eldeto.Common
{
    /// <summary>Score limits of rooms: one node after another up to the end of the body.</summary>
    public class WPServer_ScoreLimit : BasePacker
    {
        public List<WPServer_ScoreLimit_Node> Items = new List<WPServer_ScoreLimit_Node>();

        protected override void unpackMsgBody()
        {
            // With no count, the body's length alone decides how many nodes there are; an empty
            // body leaves Items empty.
            while (RemainingBytes > 0)
            {
                var node = new WPServer_ScoreLimit_Node();
                unpackField(ref node.iServerID);
                unpackField(ref node.iMinScore);
                unpackField(ref node.iMaxScore);
                Items.Add(node);
            }
        }
    }

    public class WPServer_ScoreLimit_Node
    {
        public Int32 iServerID;
        public Int32 iMinScore;
        public Int32 iMaxScore;
    }
}
