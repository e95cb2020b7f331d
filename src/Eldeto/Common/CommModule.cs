using System;
using System.Collections.Generic;

namespace Eldeto.Common
{
    public delegate bool UiMsgHandler(MsgItem item);

    /// <summary>
    /// The client's front: the tasks the scenes start, and the per-frame pump that sends queued
    /// messages, runs the heartbeat and hands each message to the module chain and then, always,
    /// to the static UI handlers and the current scene's.
    /// </summary>
    public class CommModule
    {
        public static readonly CommModule Singleton = new CommModule();

        private static readonly HallModule s_hall = HallModule.Singleton;
        private static readonly ModuleLogger s_log = new ModuleLogger("CommModule");
        private static readonly List<UiMsgHandler> s_staticHandlers = new List<UiMsgHandler>();
        private UiMsgHandler m_uiHandler;

        /// <summary>Keeps the current screen's handler, replacing the last one.</summary>
        public void RegUiMsgHandler(UiMsgHandler handler)
        {
            m_uiHandler = handler;
        }

        public static void AddStaticUiMsgHandler(UiMsgHandler handler)
        {
            s_staticHandlers.Add(handler);
        }

        public static void ClearMsgQueue()
        {
            SyComPacker.Singleton.ClearQueue();
        }

        /// <summary>One frame: the messages queued when it starts; later ones wait for the next.</summary>
        public static void Pump()
        {
            MsgCmdManager.Singleton.Pump();
            SyComPacker.Singleton.Tick();
            MsgItem item;
            for (int n = SyComPacker.Singleton.Count; n > 0 && SyComPacker.Singleton.TryDequeue(out item); n--)
            {
                RootModule.Dispatch(item);
                foreach (UiMsgHandler handler in s_staticHandlers.ToArray())
                {
                    handler(item);
                }
                UiMsgHandler ui = Singleton.m_uiHandler;
                if (ui != null)
                {
                    ui(item);
                }
            }
        }

        public void SendRoomLeft()
        {
            SyComPacker.Singleton.SendMsg(new WPServer_RoomLeft { dwUserID = HallLogic.m_selfinfo.dwUserID });
        }

        public void SendCutGameServer()
        {
            s_hall.SendCutGameServer(1);
        }

        public void SendBindInfo()
        {
            s_hall.SendBindInfo();
        }

        public static void Login_3rdParty(emLoginType3rd type, string name, string psw, string verifyCode, string bindcode, string special, string reserved)
        {
            s_hall.DoTaskLogin3rdParty(type, name, psw, verifyCode, special);
        }

        public static void RegisterQuickly(string tgid, string user, string nick, string psw, bool withMobile, string mobile, string mobileCode)
        {
            s_hall.DoTaskRegisterQuickly(tgid, user, nick, psw);
        }

        public static void ReLogin()
        {
            s_hall.ReLogin();
        }

        public static bool EnterRoom(UInt16 serverid)
        {
            return s_hall.EnterRoom(serverid);
        }

        /// <summary>Closes the connection and connects to the hall again.</summary>
        public static void Reconnect()
        {
            SyComPacker.Singleton.Close();
            s_hall.ConnectHall();
        }

        public static void LogTime(string format, params object[] args)
        {
            s_log.LogTime(format, args);
        }
    }
}
