/*
 * Packs the single byte byRequest as the whole request body.
 */
namespace Eldeto.Common
{
    public class WP_WPServe_User_CutGameServer : BasePacker
    {
        public byte byRequest;

        protected override void packMsgBody()
        {
            packField(byRequest);
        }
    }
}
