using System;

namespace Eldeto.Common
{
    /// <summary>A user at the current table.</summary>
    public class ST_Simple_TableUser_EX
    {
        public UInt32 userID;
        public int HeadIndex;
        public bool IsVip;
    }
}
