/*
 * Plain data holder for the logged-in user's ids, scores, money, limits and experience, filled by
 * other code; the example prints dwUserID and Nickname after login.
 */
using System;

namespace Eldeto.Common
{
    /// <summary>The logged-in user as the hall and game server describe them.</summary>
    public class SelfInfo
    {
        public UInt32 dwUserID;
        public UInt32 dwDynamicUserID;
        public UInt32 dwServerID;
        public byte byUserLogo;
        /// <summary>
        /// Allocated at 16 bytes up front, so the field is never null before it is filled.
        /// </summary>
        public byte[] bySerialNumberJY = new byte[16];
        public UInt16 wSort;
        public byte byType;
        public byte bySex;
        /// <summary>
        /// Starts empty rather than null, so it can be printed or concatenated before the user data
        /// arrives.
        /// </summary>
        public string Nickname = "";

        public int iScores;
        public int iMoney;
        public int iBankMoney;
        public UInt32 lTotal;
        public UInt32 lWin;
        public UInt32 lLose;
        public byte bRunAway;
        public byte bLimitIP;
        public byte bCut;
        public UInt32 lMinScore;
        public UInt16 wDifScore;
        public byte bHasBankPsw;
        public byte bMaxCut;
        public UInt16 wMinNetSpeed;
        public byte bMaxRunAway;
        public UInt32 dwBeginExperience;
        public UInt32 dwDegreeID;
        public UInt32 dwThisExperience;
        public UInt32 dwCurrExperience;
        public int iCharms;
        public int iReliveTime;
        public int mHonor;
        public int mDaShiFen;
    }
}
