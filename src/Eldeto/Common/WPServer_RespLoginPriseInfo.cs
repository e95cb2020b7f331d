/*
 * Unpacks a counted list of Int32 prizes into Items, which can then be copied into a static list
 * shared by the whole process.
 */
using System;
using System.Collections.Generic;

namespace Eldeto.Common
{
    /// <summary>Login prizes: a count then one Int32 per prize.</summary>
    public class WPServer_RespLoginPriseInfo : BasePacker
    {
        public List<Int32> Items = new List<Int32>();

        protected override void unpackMsgBody()
        {
            UInt16 count = 0;
            unpackField(ref count);
            for (int i = 0; i < count; i++)
            {
                Int32 prise = 0;
                unpackField(ref prise);
                Items.Add(prise);
            }
        }

        /// <summary>
        /// Appends rather than replaces, so calling this twice or for several messages accumulates
        /// entries in the shared list, and nothing here ever clears it.
        /// </summary>
        public void UpdateItemsAll()
        {
            WPServer_RespLoginPriseInfoAll.Items.AddRange(Items);
        }
    }

    /// <summary>Every login prize received.</summary>
    public static class WPServer_RespLoginPriseInfoAll
    {
        public static readonly List<Int32> Items = new List<Int32>();
    }
}
