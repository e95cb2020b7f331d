// Stand-in for the game's hall and register servers, which are not rebuilt: a TCP listener on a
// loopback address and port given by its caller. It keeps accounts and a few rooms in memory,
// answers each request the client sends with the replies the client waits for, computed from the
// request, and can send any frame on its own for the messages a server pushes. It writes every
// reply field by field itself, each frame [ushort body length][byte idMain][byte idSub][body], little-endian.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

public class GameServer
{
    public class Account
    {
        public uint Id;
        public string Name;
        public string Password;
        public string NickName;
        public string Mobile = string.Empty;
        public int Score;
        public int Money = 5000;
        /// <summary>The room the user is in, 0 for none.</summary>
        public uint ServerId;
    }

    public class Room
    {
        public ushort Id;
        public string Name;
        public ushort Users;
        public ushort MaxUsers = 100;
        public int Rule;
        public int Level = 1;
        public bool IsBox;
        public byte BoxSn;
        public bool IsMatch;
    }

    public class Frame
    {
        public byte IdMain;
        public byte IdSub;
        public byte[] Body;
    }

    private class Session
    {
        public TcpClient Client;
        public Account User;
        public Room Room;
    }

    public ushort GameId = 1;
    public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
    /// <summary>Third-party tokens and the accounts they made.</summary>
    public readonly Dictionary<string, Account> Tokens = new Dictionary<string, Account>();
    /// <summary>Machine numbers and the user ids bound to them.</summary>
    public readonly Dictionary<string, uint> Machines = new Dictionary<string, uint>();
    public readonly List<Room> Rooms = new List<Room>();

    private readonly TcpListener m_listener;
    private readonly List<Session> m_sessions = new List<Session>();
    private readonly List<Frame> m_received = new List<Frame>();
    private uint m_nextId = 10001;

    public GameServer(string host, int port)
    {
        Rooms.Add(new Room { Id = 101, Name = "新手场", Rule = 0, Level = 1 });
        Rooms.Add(new Room { Id = 102, Name = "初级场", Rule = 0, Level = 2, Users = 30 });
        Rooms.Add(new Room { Id = 103, Name = "轮庄新手场", Rule = 1, Level = 1 });
        Rooms.Add(new Room { Id = 201, Name = "包厢", Rule = 0, IsBox = true, BoxSn = 1 });
        Rooms.Add(new Room { Id = 301, Name = "比赛场", IsMatch = true });
        m_listener = new TcpListener(IPAddress.Parse(host), port);
        m_listener.Start();
        new Thread(AcceptLoop) { IsBackground = true }.Start();
    }

    public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

    public Account AddAccount(string name, string password, string nickName)
    {
        lock (this)
        {
            var account = new Account { Id = m_nextId++, Name = name, Password = password, NickName = nickName };
            Accounts[name] = account;
            return account;
        }
    }

    /// <summary>The frames the clients sent, oldest first.</summary>
    public List<Frame> Received()
    {
        lock (m_received)
        {
            return new List<Frame>(m_received);
        }
    }

    /// <summary>Sends a frame to every connected client; fields are written at their size, byte[] as is.</summary>
    public void Send(byte idMain, byte idSub, params object[] fields)
    {
        lock (m_sessions)
        {
            foreach (Session session in m_sessions)
            {
                Reply(session, idMain, idSub, fields);
            }
        }
    }

    /// <summary>A fixed-size UTF-8 string field.</summary>
    public static byte[] Str(string text, int size)
    {
        byte[] field = new byte[size];
        byte[] bytes = Encoding.UTF8.GetBytes(text);
        Array.Copy(bytes, field, Math.Min(bytes.Length, size - 1));
        return field;
    }

    public static string Md5(string text)
    {
        return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }

    /// <summary>Closes every client's connection from the server's side.</summary>
    public void DropClients()
    {
        lock (m_sessions)
        {
            foreach (Session session in m_sessions)
            {
                session.Client.Close();
            }
            m_sessions.Clear();
        }
    }

    public void Stop()
    {
        m_listener.Stop();
        DropClients();
    }

    private void AcceptLoop()
    {
        try
        {
            while (true)
            {
                var session = new Session { Client = m_listener.AcceptTcpClient() };
                lock (m_sessions)
                {
                    m_sessions.Add(session);
                }
                new Thread(() => ReadLoop(session)) { IsBackground = true }.Start();
            }
        }
        catch (SocketException)
        {
        }
    }

    private void ReadLoop(Session session)
    {
        try
        {
            var reader = new BinaryReader(session.Client.GetStream());
            while (true)
            {
                var frame = new Frame();
                int length = reader.ReadUInt16();
                frame.IdMain = reader.ReadByte();
                frame.IdSub = reader.ReadByte();
                frame.Body = reader.ReadBytes(length);
                if (frame.Body.Length < length)
                {
                    break;
                }
                lock (m_received)
                {
                    m_received.Add(frame);
                }
                lock (this)
                {
                    Answer(session, frame);
                }
            }
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
        {
        }
        lock (m_sessions)
        {
            m_sessions.Remove(session);
        }
        session.Client.Close();
    }

    private void Write(Session session, byte idMain, byte idSub, byte[] body)
    {
        var frame = new byte[4 + body.Length];
        BitConverter.GetBytes((ushort)body.Length).CopyTo(frame, 0);
        frame[2] = idMain;
        frame[3] = idSub;
        body.CopyTo(frame, 4);
        try
        {
            session.Client.GetStream().Write(frame, 0, frame.Length);
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
        {
        }
    }

    private void Reply(Session session, byte idMain, byte idSub, params object[] fields)
    {
        var body = new MemoryStream();
        var writer = new BinaryWriter(body);
        foreach (object field in fields)
        {
            if (field is byte[]) writer.Write((byte[])field);
            else if (field is byte) writer.Write((byte)field);
            else if (field is bool) writer.Write((bool)field);
            else if (field is short) writer.Write((short)field);
            else if (field is ushort) writer.Write((ushort)field);
            else if (field is int) writer.Write((int)field);
            else if (field is uint) writer.Write((uint)field);
            else if (field is long) writer.Write((long)field);
            else throw new ArgumentException("field type " + field.GetType());
        }
        Write(session, idMain, idSub, body.ToArray());
    }

    private static string ReadStr(BinaryReader reader, int size)
    {
        byte[] bytes = reader.ReadBytes(size);
        int end = Array.IndexOf(bytes, (byte)0);
        return Encoding.UTF8.GetString(bytes, 0, end < 0 ? size : end);
    }

    private Account FindById(uint id)
    {
        foreach (Account account in Accounts.Values)
        {
            if (account.Id == id) return account;
        }
        return null;
    }

    /// <summary>Each room's game server port as the lists name it; the client reaches it through the hall.</summary>
    private static uint GamePort(Room room)
    {
        return 40000u + room.Id;
    }

    private static uint Loopback { get { return BitConverter.ToUInt32(IPAddress.Loopback.GetAddressBytes(), 0); } }

    private void Answer(Session session, Frame frame)
    {
        var r = new BinaryReader(new MemoryStream(frame.Body));
        if (frame.IdMain != 4)
        {
            return;
        }
        switch (frame.IdSub)
        {
            case 1: // heartbeat
                Reply(session, 4, 1);
                break;
            case 2: // login
            {
                string name = ReadStr(r, 37), password = ReadStr(r, 33);
                bool md5 = r.ReadBoolean(), needRegister = r.ReadBoolean();
                Account account;
                if (!Accounts.TryGetValue(name, out account) && needRegister)
                {
                    account = AddAccount(name, password, name);
                }
                if (account == null)
                {
                    Reply(session, 3, 6, 1, 0u, Str("用户不存在", 256));
                }
                else if (password != (md5 ? Md5(account.Password) : account.Password))
                {
                    Reply(session, 3, 6, 2, 0u, Str("密码错误", 256));
                }
                else
                {
                    LoginOk(session, account);
                }
                break;
            }
            case 3: // third-party login: the token (special input) names the account
            {
                r.ReadUInt16();
                ReadStr(r, 37 + 33 + 16);
                string token = ReadStr(r, 256);
                Account account;
                if (!Tokens.TryGetValue(token, out account))
                {
                    account = AddAccount("3rd_" + m_nextId, Guid.NewGuid().ToString("N").Substring(0, 12), "玩家" + m_nextId);
                    Tokens[token] = account;
                }
                Reply(session, 3, 15, (byte)0, Str("{\"token\":\"" + token + "\",\"uid\":" + account.Id + "}", 256));
                Reply(session, 3, 14, (byte)0, Str(account.NickName, 256));
                Reply(session, 3, 13, (byte)0, Str(account.Name, 37), Str(Md5(account.Password), 33));
                LoginOk(session, account);
                break;
            }
            case 4: // quick register
            {
                ReadStr(r, 32);
                string name = ReadStr(r, 37), nick = ReadStr(r, 37), password = ReadStr(r, 33);
                if (Accounts.ContainsKey(name))
                {
                    Reply(session, 5, 10, 1, Str("该账号已被注册", 256));
                }
                else
                {
                    AddAccount(name, password, nick);
                    Reply(session, 5, 10, 0, Str(string.Empty, 256));
                }
                break;
            }
            case 5: // user data
            {
                Account account = FindById(r.ReadUInt32());
                if (account != null)
                {
                    Reply(session, 3, 152, account.Id, 0, 0, account.Mobile.Length > 0 ? 1 : 0, 0, 0);
                }
                break;
            }
            case 8: // connect to a game server
            {
                r.ReadUInt32();
                uint port = r.ReadUInt32();
                session.Room = Rooms.Find(room => GamePort(room) == port);
                Reply(session, 3, 31);
                Reply(session, 3, 42);
                break;
            }
            case 9: // game server login
                HallLogin(session, r);
                break;
            case 16: // bind info
                if (session.User != null)
                {
                    Reply(session, 6, 123, session.User.Id, Str(session.User.Mobile, 16));
                }
                break;
            case 17: // login info by machine number
            case 18: // register info by machine number
            {
                uint userId;
                Machines.TryGetValue(ReadStr(r, 201), out userId);
                Account account = FindById(userId);
                Reply(session, frame.IdSub == 17 ? (byte)8 : (byte)5, frame.IdSub == 17 ? (byte)36 : (byte)39,
                    userId, userId != 0, false, false, false, false, Str(account == null ? string.Empty : account.Mobile, 16));
                break;
            }
        }
    }

    private void LoginOk(Session session, Account account)
    {
        session.User = account;
        Reply(session, 3, 6, 0, 0u, Str(string.Empty, 256));
        var list = new List<object> { (ushort)Rooms.Count };
        var listEx = new List<object> { (ushort)Rooms.FindAll(room => !room.IsMatch).Count };
        foreach (Room room in Rooms)
        {
            list.AddRange(new object[] { GameId, room.IsMatch, room.Id, Str(room.Name, 32), room.Users, room.MaxUsers, (ushort)0, Loopback, GamePort(room) });
            if (!room.IsMatch)
            {
                listEx.AddRange(new object[] { room.Id, room.Level, room.IsBox ? room.Rule + 10 : room.Rule, 0, room.IsBox, room.BoxSn });
            }
        }
        Reply(session, 3, 33, list.ToArray());
        Reply(session, 3, 79, listEx.ToArray());
        byte[] serial = Str(Md5(account.Name).Substring(0, 15), 16);
        Reply(session, 3, 7, account.Id, account.Id + 500000, account.ServerId, (byte)1, serial, (ushort)0, (byte)0, (byte)0, Str(account.NickName, 37));
    }

    private void HallLogin(Session session, BinaryReader r)
    {
        Account account = FindById(r.ReadUInt32());
        r.ReadBytes(4 + 4 + 37);
        string password = ReadStr(r, 33), md5 = ReadStr(r, 33);
        Room room = session.Room;
        if (account == null || room == null || (md5.Length > 0 ? md5 != Md5(account.Password) : password != account.Password))
        {
            Reply(session, 3, 37, 1, Str("登录游戏服务器失败", 256));
            return;
        }
        Reply(session, 3, 37, 0, Str(string.Empty, 256));
        if (room.Users >= room.MaxUsers)
        {
            EnterRoomResp(session, 1, "房间已满", 1, 0, room, account);
            return;
        }
        int cutReturn = account.ServerId == room.Id ? 1 : 0;
        account.ServerId = room.Id;
        room.Users++;
        EnterRoomResp(session, 0, string.Empty, 0, cutReturn, room, account);
    }

    private void EnterRoomResp(Session session, int res, string info, int flagError, int cutReturn, Room room, Account account)
    {
        Reply(session, 8, 97, res, Str(info, 256), flagError, 0, cutReturn, 15, (byte)0, 0, room.IsBox ? 1 : 0, (int)room.BoxSn,
            1, (int)room.Users, account.Score, account.Money, 0, 0, 0, 0, (byte)0, (byte)0, 0, (ushort)0, (byte)0, (byte)0, (byte)0);
    }
}
