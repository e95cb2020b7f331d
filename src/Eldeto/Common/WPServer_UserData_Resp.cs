/*
 * Unpacks six Int32-sized fields directly into a WPServer_UserData, whose IsVip is derived from
 * iVip.
 */
using System;

namespace Eldeto.Common
{
    /// <summary>A user's extra data; the hall keeps the logged-in user's.</summary>
    public class WPServer_UserData_Resp : BasePacker
    {
        /// <summary>
        /// Created together with the packet, so UserData is never null, and unpacking writes into
        /// this same object; a reference kept from an earlier read sees any new values.
        /// </summary>
        public WPServer_UserData UserData = new WPServer_UserData();

        protected override void unpackMsgBody()
        {
            unpackField(ref UserData.dwUserId);
            unpackField(ref UserData.iLogo);
            unpackField(ref UserData.iGoldPoint);
            unpackField(ref UserData.iMobileBindState);
            unpackField(ref UserData.iVip);
            unpackField(ref UserData.iVipExpired);
        }
    }

    public class WPServer_UserData
    {
        public UInt32 dwUserId;
        public Int32 iLogo;
        public Int32 iGoldPoint;
        public Int32 iMobileBindState;
        /// <summary>VIP level, 0 for none.</summary>
        public Int32 iVip;
        public Int32 iVipExpired;

        /// <summary>
        /// Any positive level counts as VIP; 0 and negative values count as none.
        /// </summary>
        public bool IsVip { get { return iVip > 0; } }
    }
}
