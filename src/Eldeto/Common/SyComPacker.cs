/*
 * Keeps a static table that maps each packet class to a 16-bit id built from idMain and idSub.
 * SendMsg uses this table to frame outgoing packets, and the receive thread uses it to turn
 * incoming frames back into packet objects. Changes in connection state also reach the game thread
 * through the same queue as idMain 1 messages: a failed connect, a close by the client, a drop or
 * a missed heartbeat. The heartbeat runs only while StartHeartBeat is in effect and Tick is called
 * each frame.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace Eldeto.Common
{
    /// <summary>
    /// The client's one connection: frames are [ushort body length][byte idMain][byte idSub][body],
    /// little-endian. The receive thread only decodes and queues; CommModule pumps the queue.
    /// </summary>
    public class SyComPacker
    {
        /// <summary>
        /// The one shared instance; MsgCmdManager also sends through it.
        /// </summary>
        public static readonly SyComPacker Singleton = new SyComPacker();

        /// <summary>
        /// Maps the combined id (idMain &lt;&lt; 8 | idSub) to the class decoded for it; several
        /// ids may map to the same class.
        /// </summary>
        private static readonly Dictionary<int, Type> s_types = new Dictionary<int, Type>();
        /// <summary>
        /// Maps a class back to the first id registered for it; this is the id SendMsg frames with,
        /// and the id ReceiveLoop uses to spot heartbeat replies.
        /// </summary>
        private static readonly Dictionary<Type, int> s_ids = new Dictionary<Type, int>();

        private static void Reg(byte idMain, byte idSub, Type type)
        {
            // Example: idMain 3 and idSub 6 combine to 3 * 256 + 6 = 774. Registering an id again
            // replaces its earlier class.
            s_types[idMain << 8 | idSub] = type;
            // Only a class's first registration sets its send id, so WPServer_GetLoginInfo_Resp
            // keeps 5/39 rather than 8/36, and CHeadBodyTail keeps 3/109; the later ids still
            // decode.
            if (!s_ids.ContainsKey(type))
            {
                s_ids[type] = idMain << 8 | idSub;
            }
        }

        /// <summary>
        /// Registers every listed sub id under one main id as the generic CHeadBodyTail, whose ids
        /// are filled in on decode.
        /// </summary>
        private static void RegHeadBodyTail(byte idMain, params byte[] idSubs)
        {
            foreach (byte idSub in idSubs)
            {
                Reg(idMain, idSub, typeof(CHeadBodyTail));
            }
        }

        /// <summary>
        /// Runs before any use of the tables, so the order of registrations here decides which id
        /// each class is sent with.
        /// </summary>
        static SyComPacker()
        {
            // Requests the client sends.
            Reg(4, 1, typeof(WPServer_HeartBeat));
            // Requests go out under idMain 4; the heartbeat's id is also how its replies are
            // recognised on receipt.
            Reg(4, 2, typeof(WPServer_Login));
            Reg(4, 3, typeof(WPServer_Login_3rdParty));
            Reg(4, 4, typeof(WRServer_RegisterQuickly));
            Reg(4, 5, typeof(WPServer_UserData_Req));
            Reg(4, 6, typeof(WPServer_ModifyInfo));
            Reg(4, 7, typeof(WPServer_RoomLeft));
            Reg(4, 8, typeof(WPServer_CONNECT_GS_SIMPLE));
            Reg(4, 9, typeof(WPServer_HallLogin));
            Reg(4, 10, typeof(WPServer_Hal_RespondType));
            Reg(4, 11, typeof(WP_WPServe_User_CutGameServer));
            Reg(4, 12, typeof(WPServer_Get_JettonMoney));
            Reg(4, 13, typeof(WPServer_Req_GameUser_Num));
            Reg(4, 14, typeof(WPServer_HallQueneJoin));
            Reg(4, 15, typeof(WPServer_MatchRankReq));
            Reg(4, 16, typeof(WPServer_Get_BindInfo));
            Reg(4, 17, typeof(WPServer_GetLoginInfo_Req));
            Reg(4, 18, typeof(WRServer_GetRegInfo_Req));

            // Messages the servers send.
            Reg(2, 5, typeof(WCServer_Client_Request_Proxy_Ret));
            Reg(2, 9, typeof(WCServer_IspQueryCmd));
            Reg(2, 11, typeof(WCServer_CenterIPList));
            Reg(3, 2, typeof(WPServer_ProxyReg_Ret));
            Reg(3, 4, typeof(WPServer_CheckHallVer_Ret));
            Reg(3, 6, typeof(WPServer_Login_Ret));
            Reg(3, 7, typeof(WPServer_Login_UserData));
            Reg(3, 13, typeof(WPServer_3rdPartyData_Proxy));
            Reg(3, 14, typeof(WPServer_3rdPartyData_Common));
            Reg(3, 15, typeof(WPServer_3rdPartyData_Special));
            Reg(3, 17, typeof(WPServer_Bind_Mobile_Resp));
            Reg(3, 20, typeof(WP_WPServerGetWebSnResp));
            Reg(3, 31, typeof(WPServer_CONNECT_GS_Simple_Ret));
            Reg(3, 33, typeof(WPServer_ServerListRet));
            Reg(3, 37, typeof(WPServer_HallLogin_Ret));
            Reg(3, 39, typeof(WPServer_YourGameData22));
            Reg(3, 40, typeof(WPServer_Hall_UserData22));
            Reg(3, 42, typeof(WPServer_Hall_ServerInfo21));
            Reg(3, 44, typeof(WPServer_Hal_ServerInfoEX));
            Reg(3, 48, typeof(WPServer_Hal_RequestType));
            Reg(3, 50, typeof(WP_WPServer_Hint_Msg_Ex));
            Reg(3, 51, typeof(WP_WPServe_CutUser_Return));
            Reg(3, 55, typeof(WP_WPServer_UserLeft));
            Reg(3, 66, typeof(WP_WPServer_Hint_Msg));
            Reg(3, 79, typeof(WPServer_ServerListEXRet));
            Reg(3, 94, typeof(WP_WPServe_UserComeInRoomEX));
            Reg(3, 103, typeof(WPServer_CommonInfo_Res));
            Reg(3, 105, typeof(WPServer_GameCustomerInfo_Resp));
            Reg(3, 111, typeof(WPServer_PSWChange_Resp));
            Reg(3, 119, typeof(WPServer_Hall_PropertyEX));
            Reg(3, 124, typeof(WP_WPServer_UpdateSpecial));
            Reg(3, 126, typeof(WP_WPServer_RespExtraInfo));
            Reg(3, 130, typeof(WPServer_ScoreLimit));
            Reg(3, 142, typeof(WPServer_GSUser_Resp));
            Reg(3, 144, typeof(WP_Bank_Server_Cut));
            Reg(3, 152, typeof(WPServer_UserData_Resp));
            Reg(3, 154, typeof(WPServer_ChangeLogo_Resp));
            Reg(3, 161, typeof(WPServer_RespLoginPriseInfo));
            Reg(3, 227, typeof(WPServer_HallQuene_Confirm));
            Reg(3, 244, typeof(WPServer_UserVipUpdate));
            Reg(3, 246, typeof(WPServer_UserGoldIngotsResp));
            Reg(3, 252, typeof(WPServer_VipModify_NickNameResp));
            Reg(3, 253, typeof(WPServer_Dashifeng_Update));
            Reg(5, 10, typeof(WRServer_RegisterQuickly_Res));
            Reg(5, 33, typeof(WRServer_Reg_Resp));
            Reg(5, 39, typeof(WPServer_GetLoginInfo_Resp));
            // Decodes to the same class as 5/39, which remains that class's send id.
            Reg(8, 36, typeof(WPServer_GetLoginInfo_Resp));
            Reg(5, 41, typeof(WPServer_Mobile_Reset_Psw_Resp));
            Reg(8, 81, typeof(WPServer_Mobile_Reset_Psw_Resp));
            Reg(6, 123, typeof(WPServer_Mobile_Bind_UserID));
            Reg(7, 38, typeof(MatchSvr_MatchPushUIMsg));
            Reg(7, 42, typeof(MatchSvr_ReqClientLogin_GS));
            Reg(8, 38, typeof(WPServer_Mac_Bind_Uid_Resp));
            Reg(8, 46, typeof(WPServer_New_Bind_Mobile_Resp));
            Reg(8, 49, typeof(WP_WPServerRoomUserStatsChanged));
            Reg(8, 64, typeof(WPServer_Update_Tally));
            Reg(8, 97, typeof(WPServer_EnterRoomResp));

            // All of these ids decode to CHeadBodyTail and are told apart by the idMain and idSub
            // stored on the instance.
            RegHeadBodyTail(3, 109, 138, 205, 209, 211, 213, 220, 233, 235, 237, 238, 239, 177, 178);
            RegHeadBodyTail(8, 2, 3, 29, 56, 83, 89);
            RegHeadBodyTail(7, 33, 41, 44, 55, 56, 58, 59, 64);
        }

        /// <summary>Makes a frame of a body and its ids.</summary>
        public static byte[] Frame(byte idMain, byte idSub, byte[] body)
        {
            // The frame is the 4-byte header plus the body; the header keeps only 16 bits of the
            // body length, so a body holds at most 65535 bytes.
            byte[] frame = new byte[4 + body.Length];
            // BitConverter uses the machine's byte order, and ReceiveLoop reads the length with
            // the same call. Example: a 10-byte body with id 4/2 becomes 0A 00 04 02 followed by
            // the body on a little-endian machine.
            BitConverter.GetBytes((UInt16)body.Length).CopyTo(frame, 0);
            frame[2] = idMain;
            frame[3] = idSub;
            body.CopyTo(frame, 4);
            return frame;
        }

        /// <summary>The packet of a received body, or the raw body when its ids have no class.</summary>
        public static object Decode(byte idMain, byte idSub, byte[] body)
        {
            Type type;
            // Ids with no registered class come back as the raw byte array, so callers must check
            // the type of what they dequeue.
            if (!s_types.TryGetValue(idMain << 8 | idSub, out type))
            {
                return body;
            }
            // The second argument lets a class with a non-public parameterless constructor be
            // created.
            BasePacker packet = (BasePacker)Activator.CreateInstance(type, true);
            CHeadBodyTail parts = packet as CHeadBodyTail;
            if (parts != null)
            {
                // CHeadBodyTail stands for many ids, so its ids are set before Unpack, letting the
                // unpacking and later handlers know which message it holds.
                parts.idMain = idMain;
                parts.idSub = idSub;
            }
            packet.Unpack(body);
            return packet;
        }

        /// <summary>
        /// Per-connection state: each receive thread holds its own Connection, so an old thread can
        /// only drop the connection it was started for.
        /// </summary>
        private class Connection
        {
            public TcpClient Client;
            public NetworkStream Stream;
            /// <summary>
            /// Read by the receive thread and the game thread; once set it makes Drop do nothing,
            /// so each connection reports its end at most once.
            /// </summary>
            public volatile bool ClosedByClient;
        }

        /// <summary>
        /// Concurrent because the receive thread enqueues while the game thread dequeues.
        /// </summary>
        private readonly ConcurrentQueue<MsgItem> m_queue = new ConcurrentQueue<MsgItem>();
        /// <summary>
        /// Serialises writes to the stream and the test-and-set in Drop.
        /// </summary>
        private readonly object m_lock = new object();
        private Connection m_conn;
        private string m_host;
        private int m_port;

        /// <summary>
        /// Zero means the heartbeat is off.
        /// </summary>
        private int m_heartBeatMs;
        private readonly Stopwatch m_heartBeatClock = new Stopwatch();
        /// <summary>
        /// Set by the receive thread when a heartbeat reply arrives; read and cleared by Tick on
        /// the game thread.
        /// </summary>
        private volatile bool m_heartBeatAnswered;

        public bool IsConnected
        {
            // m_conn is read once into a local, so another thread clearing it between the checks
            // cannot cause a null dereference.
            get { Connection conn = m_conn; return conn != null && !conn.ClosedByClient && conn.Client.Connected; }
        }

        /// <summary>
        /// Connects unless already connected to the same address. A failed connect queues
        /// SCMTaskResult TaskType 192 with the socket error code.
        /// </summary>
        public bool Connect(string host, int port)
        {
            // A connected socket to the same host and port is reused; any other call first closes
            // the current connection, which queues a disconnect with IsError false.
            if (IsConnected && host == m_host && port == m_port)
            {
                return true;
            }
            Close();
            var conn = new Connection();
            try
            {
                conn.Client = new TcpClient();
                conn.Client.NoDelay = true;
                // Blocks the calling thread until the connection succeeds or fails.
                conn.Client.Connect(host, port);
                conn.Stream = conn.Client.GetStream();
            }
            catch (SocketException e)
            {
                conn.Client.Close();
                // A failure is reported through the queue instead of thrown: idMain 1, idSub 252,
                // task type 192 and the socket error code. m_conn stays null, because Close
                // already cleared it.
                Enqueue(1, 252, new SCMTaskResult(192, (int)e.SocketErrorCode, false, e.Message));
                return false;
            }
            // The address and m_conn are set only after a successful connect, so IsConnected and
            // the reuse check never see a half-made connection.
            m_host = host;
            m_port = port;
            m_conn = conn;
            // The thread captures this Connection, not m_conn, so after a reconnect it never
            // touches the newer connection.
            var thread = new Thread(() => ReceiveLoop(conn));
            // Background, so the thread does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
            return true;
        }

        /// <summary>Closes the connection the client asked to close: SCMDisconnectOrHeartMissed with IsError false.</summary>
        public void Close()
        {
            // m_conn is cleared first so SendMsg and Tick stop using the connection.
            // ClosedByClient is set before the socket closes, so the receive loop's resulting
            // error ends in a Drop that returns early and only this IsError false notice is
            // queued.
            Connection conn = m_conn;
            if (conn == null)
            {
                return;
            }
            m_conn = null;
            StopHeartBeat();
            conn.ClosedByClient = true;
            conn.Client.Close();
            Enqueue(1, 255, new SCMDisconnectOrHeartMissed(false));
        }

        private void Drop(Connection conn)
        {
            // The lock makes test-and-set one step, so a receive error and a failed send or missed
            // heartbeat cannot both queue a disconnect.
            lock (m_lock)
            {
                if (conn.ClosedByClient)
                {
                    return;
                }
                conn.ClosedByClient = true;
            }
            // m_conn is cleared only while it is still this connection, so dropping an old one
            // leaves a newer connection in place.
            if (m_conn == conn)
            {
                m_conn = null;
            }
            conn.Client.Close();
            // Drops report IsError true, which tells them apart from a close the client asked for.
            Enqueue(1, 255, new SCMDisconnectOrHeartMissed(true));
        }

        private void ReceiveLoop(Connection conn)
        {
            byte[] head = new byte[4];
            try
            {
                while (true)
                {
                    // Each frame is read as a 4-byte header, then a body of the length it gives; a
                    // length of 0 reads no body bytes.
                    ReadFully(conn.Stream, head);
                    byte[] body = new byte[BitConverter.ToUInt16(head, 0)];
                    ReadFully(conn.Stream, body);
                    // Heartbeat replies only set the flag and are never queued.
                    if ((head[2] << 8 | head[3]) == s_ids[typeof(WPServer_HeartBeat)])
                    {
                        m_heartBeatAnswered = true;
                        continue;
                    }
                    object msg;
                    try
                    {
                        msg = Decode(head[2], head[3], body);
                    }
                    catch (FormatException e)
                    {
                        UnityEngine.Debug.LogError(e.Message);
                        continue;
                    }
                    Enqueue(head[2], head[3], msg);
                }
            }
            catch (Exception e)
            {
                // IO, socket and disposed errors are how the loop normally ends once the socket
                // closes; anything else is logged. In every case the loop ends and Drop runs.
                if (!(e is IOException || e is SocketException || e is ObjectDisposedException))
                {
                    UnityEngine.Debug.LogError("receive: " + e);
                }
            }
            Drop(conn);
        }

        private static void ReadFully(NetworkStream stream, byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                // Read may return fewer bytes than asked for, so the loop repeats until the buffer
                // is full; 0 means the peer closed the connection.
                int n = stream.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    throw new IOException("connection closed");
                }
                read += n;
            }
        }

        /// <summary>Sends at once; false when not connected.</summary>
        public bool SendMsg(BasePacker msg)
        {
            Connection conn = m_conn;
            if (conn == null || conn.ClosedByClient)
            {
                return false;
            }
            // A class that was never registered throws KeyNotFoundException here, before anything
            // is written.
            int id = s_ids[msg.GetType()];
            byte[] frame = Frame((byte)(id >> 8), (byte)id, msg.Pack());
            try
            {
                // Keeps frames from two senders from interleaving their bytes on the stream.
                lock (m_lock)
                {
                    conn.Stream.Write(frame, 0, frame.Length);
                }
                return true;
            }
            catch (Exception e)
            {
                // Only errors from a broken or closed stream drop the connection and return false;
                // other exceptions propagate to the caller.
                if (!(e is IOException || e is ObjectDisposedException))
                {
                    throw;
                }
                Drop(conn);
                return false;
            }
        }

        /// <summary>Sends a heartbeat every ms; one not answered by the next is a missed heartbeat.</summary>
        public void StartHeartBeat(int ms)
        {
            m_heartBeatMs = ms;
            // Counts the start as answered, so the first due Tick sends a heartbeat instead of
            // dropping the connection.
            m_heartBeatAnswered = true;
            m_heartBeatClock.Restart();
        }

        public void StopHeartBeat()
        {
            m_heartBeatMs = 0;
            m_heartBeatClock.Reset();
        }

        /// <summary>Runs the heartbeat; called once a frame from the pump.</summary>
        public void Tick()
        {
            Connection conn = m_conn;
            // The first heartbeat goes out one full period after StartHeartBeat. Example with ms
            // 5000: at 5 s a heartbeat is sent and the flag cleared; if no reply arrives by 10 s,
            // the connection is dropped with IsError true.
            if (m_heartBeatMs <= 0 || conn == null || m_heartBeatClock.ElapsedMilliseconds < m_heartBeatMs)
            {
                return;
            }
            // The clock restarts before the answer is checked, so each period is counted from this
            // tick.
            m_heartBeatClock.Restart();
            if (!m_heartBeatAnswered)
            {
                // The heartbeat stops first, so later ticks do nothing until StartHeartBeat is
                // called again.
                StopHeartBeat();
                Drop(conn);
                return;
            }
            m_heartBeatAnswered = false;
            // If this send fails, SendMsg drops the connection itself.
            SendMsg(new WPServer_HeartBeat());
        }

        /// <summary>Queues a message made by the client itself.</summary>
        public void Enqueue(byte idMain, byte idSub, object msg)
        {
            // Locally made messages share the received messages' queue, so the game thread sees
            // both in the order they were queued.
            m_queue.Enqueue(new MsgItem(idMain, idSub, msg));
        }

        public int Count { get { return m_queue.Count; } }

        public bool TryDequeue(out MsgItem item)
        {
            return m_queue.TryDequeue(out item);
        }

        public void ClearQueue()
        {
            // Discards received and locally made messages alike, including pending disconnect
            // notices.
            m_queue.Clear();
        }
    }
}
