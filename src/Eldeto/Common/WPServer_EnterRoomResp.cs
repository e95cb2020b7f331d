/*
 * Reads the game server's answer to entering a room as one fixed sequence: a result code and a
 * 256-byte message, then error and reconnect details, then room settings such as ready timeout,
 * fee, room type and box number, then the user's scores, money and limits. Raw codes kept private
 * are exposed only through properties that cast them to enums without a range check, so an unknown
 * code comes out as an unnamed enum value.
 */
using System;

namespace Eldeto.Common
{
    /// <summary>The game server's answer to entering a room, with the user's game data on success.</summary>
    public class WPServer_EnterRoomResp : BasePacker
    {
        public Int32 iRes;
        /// <summary>
        /// A fixed 256-byte buffer; RetInfo converts it from UTF-8 each time it is read.
        /// </summary>
        private byte[] strRetInfo = new byte[256];
        private Int32 iFlagError;
        public Int32 iSvrID_InOtherGS;
        private Int32 iCutReturnType;
        public Int32 sReadyTimeOut;
        public byte bPopMatchMsg;
        public Int32 iTableGameFee;
        private Int32 iRoomType;
        public Int32 BoxNumber;
        public Int32 roomID;
        public Int32 roomStation;
        public Int32 iScore;
        public Int32 eMoney;
        public Int32 eBankValue;
        public Int32 iTotal;
        public Int32 iWin;
        public Int32 iLose;
        public byte bRunAway;
        public byte Cut;
        public Int32 iMinScore;
        public UInt16 wDifScore;
        public byte bHasBankPsw;
        public byte bMaxCut;
        public byte bMaxRunAway;

        public bool Success { get { return iRes == 0; } }
        public string RetInfo { get { return Utils.Utf8BytesToUtf8String(strRetInfo); } }
        public EM_ERR_ENTER_ROOM FlagError { get { return (EM_ERR_ENTER_ROOM)iFlagError; } }
        public EM_LOSTCONNECT_RESULT CutReturnType { get { return (EM_LOSTCONNECT_RESULT)iCutReturnType; } }
        public EM_ROOM_TYPE RoomType { get { return (EM_ROOM_TYPE)iRoomType; } }

        /// <summary>
        /// Each call reads the next bytes of the body, so this order is the wire order; moving,
        /// adding or changing the type of one field shifts every field after it.
        /// </summary>
        protected override void unpackMsgBody()
        {
            unpackField(ref iRes);
            unpackField(strRetInfo);
            unpackField(ref iFlagError);
            unpackField(ref iSvrID_InOtherGS);
            unpackField(ref iCutReturnType);
            unpackField(ref sReadyTimeOut);
            unpackField(ref bPopMatchMsg);
            unpackField(ref iTableGameFee);
            unpackField(ref iRoomType);
            unpackField(ref BoxNumber);
            unpackField(ref roomID);
            unpackField(ref roomStation);
            unpackField(ref iScore);
            unpackField(ref eMoney);
            unpackField(ref eBankValue);
            unpackField(ref iTotal);
            unpackField(ref iWin);
            unpackField(ref iLose);
            unpackField(ref bRunAway);
            unpackField(ref Cut);
            unpackField(ref iMinScore);
            unpackField(ref wDifScore);
            unpackField(ref bHasBankPsw);
            unpackField(ref bMaxCut);
            unpackField(ref bMaxRunAway);
        }
    }
}
