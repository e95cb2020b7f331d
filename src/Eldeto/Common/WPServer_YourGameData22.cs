/*
 * Unpacks a user's game record as 21 fields: score, money and bank values, game totals, wins and
 * losses, limits, experience, charm and relive figures. The declared type of each field selects
 * the unpackField overload, and the types are mixed (Int32, UInt16, UInt32 and single bytes).
 * Changing one field's type or swapping two lines therefore misreads every field after it. The
 * byte fields are kept as raw bytes rather than bools.
 */
using System;

namespace Eldeto.Common
{
    public class WPServer_YourGameData22 : BasePacker
    {
        public Int32 lScore;
        public Int32 eMoney;
        public Int32 eBankValue;
        public Int32 lTotal;
        public Int32 lWin;
        public Int32 lLose;
        public byte bRunAway;
        public byte bLimitIP;
        public byte bCut;
        public Int32 lMinScore;
        public UInt16 wDifScore;
        public byte bHasBankPsw;
        public byte bMaxCut;
        public UInt16 wMinNetSpeed;
        public byte bMaxRunAway;
        public UInt32 dwBeginExperience;
        public UInt32 dwDegree;
        public UInt16 wThisExperience;
        public UInt16 wCurrExperience;
        public Int32 iCharms;
        public Int32 iReliveTime;

        protected override void unpackMsgBody()
        {
            unpackField(ref lScore);
            unpackField(ref eMoney);
            unpackField(ref eBankValue);
            unpackField(ref lTotal);
            unpackField(ref lWin);
            unpackField(ref lLose);
            unpackField(ref bRunAway);
            unpackField(ref bLimitIP);
            unpackField(ref bCut);
            unpackField(ref lMinScore);
            unpackField(ref wDifScore);
            unpackField(ref bHasBankPsw);
            unpackField(ref bMaxCut);
            unpackField(ref wMinNetSpeed);
            unpackField(ref bMaxRunAway);
            unpackField(ref dwBeginExperience);
            unpackField(ref dwDegree);
            unpackField(ref wThisExperience);
            unpackField(ref wCurrExperience);
            unpackField(ref iCharms);
            unpackField(ref iReliveTime);
        }
    }
}
