namespace Eldeto.Common
{
    /// <summary>One received or local message: its ids and its packet (or raw body bytes).</summary>
    public class MsgItem
    {
        public byte idMain;
        public byte idSub;
        public object msg;

        public MsgItem(byte idMain, byte idSub, object msg)
        {
            this.idMain = idMain;
            this.idSub = idSub;
            this.msg = msg;
        }

        public override string ToString()
        {
            return string.Format("[{0}/{1}] {2}", idMain, idSub, msg);
        }
    }
}
