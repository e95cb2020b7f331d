using System;
using System.Collections.Generic;

namespace Eldeto.Common
{
    /// <summary>
    /// A message sent in parts: each body is a part byte (0 head, 1 body, 2 tail) then the part's
    /// item. RefreshItems gathers the items of one message's parts, started anew by its head.
    /// </summary>
    public class CHeadBodyTail : BasePacker
    {
        public const byte PART_HEAD = 0;
        public const byte PART_BODY = 1;
        public const byte PART_TAIL = 2;

        private static readonly Dictionary<int, List<byte[]>> s_items = new Dictionary<int, List<byte[]>>();

        public byte idMain;
        public byte idSub;
        public byte byPart;
        public byte[] Item;

        public bool isTail { get { return byPart == PART_TAIL; } }

        /// <summary>The items gathered so far for this message's ids.</summary>
        public List<byte[]> Items { get; private set; }

        protected override void unpackMsgBody()
        {
            unpackField(ref byPart);
            Item = new byte[RemainingBytes];
            unpackField(Item);
        }

        public void RefreshItems()
        {
            int key = idMain << 8 | idSub;
            List<byte[]> items;
            if (byPart == PART_HEAD || !s_items.TryGetValue(key, out items))
            {
                items = new List<byte[]>();
                s_items[key] = items;
            }
            if (Item.Length > 0)
            {
                items.Add(Item);
            }
            Items = items;
        }
    }
}
