/*
 * Decodes a server reply that carries a web serial string and a result code, and exposes both as
 * typed properties.
 */
using UnityEngine;
using System;

///////////////////////////////////////////////////////
/// WP_WPServerGetWebSnResp
///////////////////////////////////////////////////////
namespace Eldeto.Common
{
    public class WP_WPServerGetWebSnResp : BasePacker
    {
        public enum RES_TYPE
        {
            Success,			// 成功
            Error_NoMc,			// memcache 连接失败
            Error_McWrite,		// 写 memcahce 失败
        };

		/// <summary>
		/// Matches the body layout: 33 string bytes plus a 4-byte Int32 result gives 37.
		/// </summary>
		public const Int32 _SIZE = 37;

        private byte[] strWebSN = new byte[33];

        public WP_WPServerGetWebSnResp()
        {
        }
        private Int32 iRes;

        public RES_TYPE ResType { get { return (RES_TYPE)iRes; } }
        public string WebSN { get { return Utils.Utf8BytesToUtf8String(strWebSN); } }

        protected override void unpackMsgBody()
        {
            // The string is read before the result code, so this order must match the packed
            // layout.
            unpackField(strWebSN);
            unpackField(ref iRes);
        }
		
		public override String ToString ()
		{
			return string.Format ("{0}: iRes={1}({2}), webSN={3}", base.ToString (), iRes ,ResType, WebSN);
		}

		public override string GetBuryingPointResult ()
		{
			// Reports the raw numeric code rather than the enum name.
			return iRes.ToString();
		}
	}
}
