/*
 * Defines the hall's login-stage messages. The request classes (password login, third-party login,
 * heartbeat, user data request, profile change, room leave) override packMsgBody, and the reply
 * classes (login result, logged-in user data) override unpackMsgBody. In each, the sequence of
 * pack or unpack calls is the byte layout, so fields must keep this order and these sizes.
 * Fixed-size reply texts are kept as raw byte arrays and turned into strings only when their
 * property is read.
 */
using System;

namespace Eldeto.Common
{
    /// <summary>Hall login request.</summary>
    public class WPServer_Login : BasePacker
    {
        public string Name;
        public string Password;
        public bool PswEncrypted;
        public bool NeedRegister;
        public UInt16 wGameID;
        public string BindCode;

        protected override void packMsgBody()
        {
            // Each string goes out at a fixed size: 37 for Name, 33 for Password and 16 for
            // BindCode. These sizes are part of the layout, so changing one shifts every field
            // after it.
            packField(Name, 37);
            packField(Password, 33);
            packField(PswEncrypted);
            packField(NeedRegister);
            packField(wGameID);
            packField(BindCode, 16);
        }
    }

    /// <summary>Hall login with an outside platform's account.</summary>
    public class WPServer_Login_3rdParty : BasePacker
    {
        /// <summary>
        /// Differs from WPServer_Login in layout: wLoginType comes first, VerifyCode and a
        /// 256-sized Special follow the credentials, and there is no register flag or bind code.
        /// </summary>
        public UInt16 wLoginType;
        public string Name;
        public string Password;
        public string VerifyCode;
        public string Special;
        public UInt16 wGameID;

        protected override void packMsgBody()
        {
            packField(wLoginType);
            packField(Name, 37);
            packField(Password, 33);
            packField(VerifyCode, 16);
            packField(Special, 256);
            packField(wGameID);
        }
    }

    /// <summary>Keeps the connection alive; the server echoes it.</summary>
    public class WPServer_HeartBeat : BasePacker
    {
    }

    public class WPServer_Login_Ret : BasePacker
    {
        /// <summary>
        /// Members take the implicit values 0 to 3. Result casts iRes without a check, so any other
        /// code gives an unnamed _RES value, while Success tests only for 0.
        /// </summary>
        public enum _RES
        {
            RESULT_OK,
            RESULT_NOT_EXIST,
            RESULT_PSW_ERROR,
            RESULT_LOCAL_SVR_ERR,
        }

        public Int32 iRes;
        public UInt32 dwRetVal;
        /// <summary>
        /// Held as 256 raw bytes, and the array's length is the size handed to unpackField;
        /// FailInfo decodes it again on every read.
        /// </summary>
        private byte[] strFailInfo = new byte[256];

        public bool Success { get { return iRes == 0; } }
        public _RES Result { get { return (_RES)iRes; } }
        public string FailInfo { get { return Utils.Utf8BytesToUtf8String(strFailInfo); } }

        protected override void unpackMsgBody()
        {
            unpackField(ref iRes);
            unpackField(ref dwRetVal);
            unpackField(strFailInfo);
        }
    }

    public class WPServer_Login_UserData : BasePacker
    {
        public UInt32 _userID;
        public UInt32 userID;
        public UInt32 serverID;
        public byte userLogo;
        /// <summary>
        /// Both arrays are created at their wire sizes, 16 and 37, because unpackField is given
        /// only the array to fill.
        /// </summary>
        public byte[] bySerialNumberJY = new byte[16];
        public UInt16 wSort;
        public byte bType;
        public byte bSex;
        private byte[] strNickName = new byte[37];

        public string NickName { get { return Utils.Utf8BytesToUtf8String(strNickName); } }

        protected override void unpackMsgBody()
        {
            unpackField(ref _userID);
            unpackField(ref userID);
            unpackField(ref serverID);
            unpackField(ref userLogo);
            unpackField(bySerialNumberJY);
            unpackField(ref wSort);
            unpackField(ref bType);
            unpackField(ref bSex);
            unpackField(strNickName);
        }
    }

    /// <summary>
    /// Asks for one user's data with two 32-bit fields: the user id, then iType.
    /// </summary>
    public class WPServer_UserData_Req : BasePacker
    {
        public UInt32 dwUserID;
        public Int32 iType;

        protected override void packMsgBody()
        {
            packField(dwUserID);
            packField(iType);
        }
    }

    /// <summary>
    /// Sends the new and old passwords side by side at 33 each, after the 37-sized login and nick
    /// names.
    /// </summary>
    public class WPServer_ModifyInfo : BasePacker
    {
        public UInt32 dwUserID;
        public byte bySex;
        public string LoginName;
        public string NickName;
        public string Password;
        public string OldPassword;

        protected override void packMsgBody()
        {
            packField(dwUserID);
            packField(bySex);
            packField(LoginName, 37);
            packField(NickName, 37);
            packField(Password, 33);
            packField(OldPassword, 33);
        }
    }

    /// <summary>
    /// The body is only the id of the user leaving the room.
    /// </summary>
    public class WPServer_RoomLeft : BasePacker
    {
        public UInt32 dwUserID;

        protected override void packMsgBody()
        {
            packField(dwUserID);
        }
    }
}
