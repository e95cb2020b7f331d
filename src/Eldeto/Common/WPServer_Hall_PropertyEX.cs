/*
 * Unpacks an Int32, a bool and another Int32 in the order listed; swapping two lines would hand
 * each value to the wrong field.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_Hall_PropertyEX : BasePacker
    {
        public Int32 PrepareTimeOut;
        public bool IsPopMatchMsg;
        public Int32 GameFee;

        protected override void unpackMsgBody()
        {
            unpackField(ref PrepareTimeOut);
            unpackField(ref IsPopMatchMsg);
            unpackField(ref GameFee);
        }
    }
}
