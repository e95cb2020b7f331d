/*
 * Outgoing game-server login that packs, in order: three ids, a 37-byte name, two 33-byte password
 * fields, the logo, the 16-byte serial, the client version, the sort and the right.
 */
using System;

namespace Eldeto.Common
{
    /// <summary>The login to a game server; Password or PasswordMd5 is set, the other goes empty.</summary>
    public class WPServer_HallLogin : BasePacker
    {
        public UInt32 _userID;
        public UInt32 serverID;
        public UInt32 userID;
        public string Name;
        public string Password;
        public string PasswordMd5;
        public Int32 userLogo;
        /// <summary>
        /// Allocated at 16 bytes, so it is never null when packed.
        /// </summary>
        public byte[] SerialNumberJY = new byte[16];
        public byte byClientVer;
        public UInt16 wSort;
        public UInt32 dwRight;

        protected override void packMsgBody()
        {
            packField(_userID);
            packField(serverID);
            packField(userID);
            packField(Name, 37);
            // Both password fields are always packed at full width, so the layout stays the same
            // whichever one is used.
            packField(Password, 33);
            packField(PasswordMd5, 33);
            packField(userLogo);
            packField(SerialNumberJY);
            packField(byClientVer);
            packField(wSort);
            packField(dwRight);
        }
    }
}
