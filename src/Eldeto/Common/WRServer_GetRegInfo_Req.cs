/*
 * Registration info request that reuses the login info request whole, differing only in its own
 * packet size constant.
 */
using Eldeto.Common;

namespace Eldeto.Common
{
	/// <summary>
	/// 登陆注册信息请求。
	/// </summary>
	public class WRServer_GetRegInfo_Req : WPServer_GetLoginInfo_Req
	{
		/// <summary>
		/// Both arguments pass unchanged to the base constructor.
		/// </summary>
		public WRServer_GetRegInfo_Req(string machineNumber, int gameId) : base(machineNumber, gameId)
		{
		}

		/// <summary>
		/// 数据包大小
		/// </summary>
        public new const int _SIZE = 205;
	}
}
