using System;

namespace Eldeto.Common
{
    /// <summary>Asks what account this machine is tied to and what the user may still change.</summary>
    public class WPServer_GetLoginInfo_Req : BasePacker
    {
        /// <summary>201 bytes of machine number and a 4-byte game id.</summary>
        public const int _SIZE = 205;

        private string m_machineNumber;
        private Int32 m_gameId;

        public WPServer_GetLoginInfo_Req(string machineNumber, int gameId)
        {
            m_machineNumber = machineNumber;
            m_gameId = gameId;
        }

        protected override void packMsgBody()
        {
            packField(m_machineNumber, 201);
            packField(m_gameId);
        }
    }

    /// <summary>A user id of 0 means no account is tied to the machine.</summary>
    public class WPServer_GetLoginInfo_Resp : BasePacker
    {
        public UInt32 userId;
        public bool IsBoundMachineNum;
        public bool ChangedAccount;
        public bool ChangedNickName;
        public bool ChangedPassword;
        public bool ChangedSex;
        private byte[] strMobileNumber = new byte[16];

        public string MobileNumber { get { return Utils.Utf8BytesToUtf8String(strMobileNumber); } }

        protected override void unpackMsgBody()
        {
            unpackField(ref userId);
            unpackField(ref IsBoundMachineNum);
            unpackField(ref ChangedAccount);
            unpackField(ref ChangedNickName);
            unpackField(ref ChangedPassword);
            unpackField(ref ChangedSex);
            unpackField(strMobileNumber);
        }
    }
}
