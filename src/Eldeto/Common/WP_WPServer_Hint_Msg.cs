/*
 * Unpacks one text field of size 256 into HintString; that field is the whole body.
 */
namespace Eldeto.Common
{
    public class WP_WPServer_Hint_Msg : BasePacker
    {
        public string HintString;

        protected override void unpackMsgBody()
        {
            unpackField(ref HintString, 256);
        }
    }
}
