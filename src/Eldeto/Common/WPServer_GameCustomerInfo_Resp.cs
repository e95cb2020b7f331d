namespace Eldeto.Common
{
    /// <summary>The user's XML info: the whole body, text up to the first 0.</summary>
    public class WPServer_GameCustomerInfo_Resp : BasePacker
    {
        public string Xml;

        protected override void unpackMsgBody()
        {
            unpackField(ref Xml, RemainingBytes);
        }

        public void UpdateItemsAll()
        {
            WPServer_GameCustomerInfo_Resp_All.Xml = Xml;
        }
    }

    /// <summary>The last XML info received.</summary>
    public static class WPServer_GameCustomerInfo_Resp_All
    {
        public static string Xml;
    }
}
