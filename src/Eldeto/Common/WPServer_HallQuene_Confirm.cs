namespace Eldeto.Common
{
    /// <summary>The server's queue confirmation and the client's answer to it.</summary>
    public class WPServer_HallQuene_Confirm : BasePacker
    {
        public byte bAgree;

        protected override void unpackMsgBody()
        {
            unpackField(ref bAgree);
        }

        protected override void packMsgBody()
        {
            packField(bAgree);
        }
    }
}
