using System;

namespace Eldeto.Common
{
    /// <summary>The user's new total of one kind of money.</summary>
    public class WPServer_Update_Tally : BasePacker
    {
        private Int32 iMoneyType;
        public Int64 i64ResultNum;

        public EM_MONEY_TYPE MoneyType { get { return (EM_MONEY_TYPE)iMoneyType; } }

        protected override void unpackMsgBody()
        {
            unpackField(ref iMoneyType);
            unpackField(ref i64ResultNum);
        }
    }
}
