using System;

namespace Eldeto.Common
{
    /// <summary>The match server asks the client to show a hint.</summary>
    public class MatchSvr_MatchPushUIMsg : BasePacker
    {
        private Int32 iHintType;

        public eUiHintPush HintType { get { return (eUiHintPush)iHintType; } }

        protected override void unpackMsgBody()
        {
            unpackField(ref iHintType);
        }
    }
}
