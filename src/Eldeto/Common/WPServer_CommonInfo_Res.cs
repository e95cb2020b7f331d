using System;

namespace Eldeto.Common
{
    /// <summary>The user's money and score; the hall keeps it and updates it from the tally.</summary>
    public class WPServer_CommonInfo_Res : BasePacker
    {
        public Int32 iMoney;
        public Int32 iScore;

        protected override void unpackMsgBody()
        {
            unpackField(ref iMoney);
            unpackField(ref iScore);
        }
    }
}
