using System;

namespace Eldeto.Common
{
    /// <summary>
    /// A protocol module: the logged-in user, the login and register tasks and the sends. It sees
    /// every message first and turns the login and register replies into the task's end.
    /// </summary>
    public class BaseModule : RootModule
    {
        public readonly ModuleLogger Debugger;
        public UInt16 GameId;
        public UInt32 UserId;

        protected string m_username = string.Empty;
        protected string m_password = string.Empty;
        protected string m_password_md5 = "";
        protected string m_bindcode = string.Empty;
        protected string m_newNickName_Vip = "";
        protected UInt32 m_GameSvrId;
        protected UInt32 m_GameSvrId_OK;
        protected SyComPacker m_packer = SyComPacker.Singleton;

        /// <summary>The room whose entry was asked last.</summary>
        public static ServerRoom LastRoom;

        private bool m_loginPending;
        private WPServer_Login_Ret m_loginRet;
        private bool m_registerPending;

        protected BaseModule()
        {
            Debugger = new ModuleLogger(GetType().Name);
        }

        /// <summary>Queues the send in MsgCmdManager, to go after delayMs.</summary>
        public bool SendMsg(BasePacker msg, int delayMs)
        {
            MsgCmdManager.Singleton.Add(msg, delayMs);
            return true;
        }

        internal bool ConnectHall()
        {
            return m_packer.Connect(Pub.CurrentIpPort.Ip, Pub.CurrentIpPort.Port);
        }

        /// <summary>
        /// Connects to the hall and sends the login; the task ends in one SCMLoginResult, or, when the
        /// connect fails or the connection drops first, in SCMTaskResult 1.
        /// </summary>
        public void DoTaskLogin(string name, string psw, bool needRegister, string bindcode, bool pswEncrypted)
        {
            // Re-logins and game-server logins go with this login's MD5, or with no earlier one.
            m_password_md5 = pswEncrypted ? psw : string.Empty;
            StartLoginTask();
            m_packer.SendMsg(new WPServer_Login
            {
                Name = name, Password = psw, NeedRegister = needRegister, BindCode = bindcode,
                PswEncrypted = pswEncrypted, wGameID = GameId
            });
        }

        public void DoTaskLogin3rdParty(emLoginType3rd type, string name, string psw, string verifyCode, string special)
        {
            StartLoginTask();
            m_packer.SendMsg(new WPServer_Login_3rdParty
            {
                wLoginType = (UInt16)type, Name = name, Password = psw, VerifyCode = verifyCode,
                Special = special, wGameID = GameId
            });
        }

        /// <summary>Connects for a login task; a failed connect ends it as a dropped connection does.</summary>
        private void StartLoginTask()
        {
            m_loginRet = null;
            m_loginPending = true;
            if (!ConnectHall())
            {
                m_packer.Enqueue(1, 255, new SCMDisconnectOrHeartMissed(true));
            }
        }

        /// <summary>
        /// Sends a quick registration to the register server; a refusal, a failed connect or a drop
        /// before the reply ends in SCMTaskResult 170 with Success false.
        /// </summary>
        public void DoTaskRegisterQuickly(string tgid, string user, string nick, string psw)
        {
            m_registerPending = m_packer.Connect(Pub.REGISTER_SERVER_IP, Pub.REGISTER_SERVER_PORT);
            if (!m_registerPending)
            {
                m_packer.Enqueue(1, 252, new SCMTaskResult(170, 0, false, string.Empty));
            }
            m_packer.SendMsg(new WRServer_RegisterQuickly { Tgid = tgid, UserName = user, NickName = nick, Password = psw });
        }

        public void DoTaskModifyInfo(UInt32 uid, byte sex, string loginname, string nickname, string psw, string oldpsw)
        {
            m_packer.SendMsg(new WPServer_ModifyInfo
            {
                dwUserID = uid, bySex = sex, LoginName = loginname, NickName = nickname,
                Password = psw, OldPassword = oldpsw
            });
        }

        public bool SendUserDataReq(UInt32 uid, int type)
        {
            return m_packer.SendMsg(new WPServer_UserData_Req { dwUserID = uid, iType = type });
        }

        protected override bool HandleMessages(ref byte idMain, ref byte idSub, ref object obj)
        {
            if (m_loginPending)
            {
                if (obj is WPServer_Login_Ret)
                {
                    m_loginRet = (WPServer_Login_Ret)obj;
                    if (!m_loginRet.Success)
                    {
                        m_loginPending = false;
                        m_packer.Enqueue(1, 2, new SCMLoginResult
                        {
                            Success = false, FailInfo = m_loginRet.FailInfo, ErrorFlag = EM_ERROR_FLAG.EF_USER_NOTLOG, LoginRet = m_loginRet
                        });
                    }
                }
                else if (obj is WPServer_Login_UserData && m_loginRet != null)
                {
                    m_loginPending = false;
                    var userData = (WPServer_Login_UserData)obj;
                    UserId = userData._userID;
                    m_packer.Enqueue(1, 2, new SCMLoginResult { Success = true, LoginRet = m_loginRet, UserData = userData });
                }
                else if (obj is SCMDisconnectOrHeartMissed && ((SCMDisconnectOrHeartMissed)obj).IsError)
                {
                    m_loginPending = false;
                    m_packer.Enqueue(1, 252, new SCMTaskResult(1, 0, false, string.Empty));
                }
            }
            if (m_registerPending && obj is SCMDisconnectOrHeartMissed && ((SCMDisconnectOrHeartMissed)obj).IsError)
            {
                m_registerPending = false;
                m_packer.Enqueue(1, 252, new SCMTaskResult(170, 0, false, string.Empty));
            }
            else if (m_registerPending && obj is WRServer_RegisterQuickly_Res)
            {
                m_registerPending = false;
                var res = (WRServer_RegisterQuickly_Res)obj;
                if (!res.Success)
                {
                    m_packer.Enqueue(1, 252, new SCMTaskResult(170, res.iRes, false, res.Info));
                }
            }
            return true;
        }
    }
}
