/*
 * Pushes raw server frames at HallModule and checks the static HallLogic state it fills (imported
 * with using static) and the frames the client sends back. Send pushes a frame by main and sub id.
 * Sync waits until every frame pushed before it has been handled. Bytes builds expected bodies the
 * way BinaryWriter lays them out, and Last waits for and returns the newest client frame with
 * given ids. Frames from the server are handled in order, so a Sync after a batch of Sends is
 * enough before checking state. A Sync is not needed before Last, which waits on its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Eldeto.Common;
using UnityEngine;
using static Eldeto.Common.HallLogic;
using Xunit;

public class HallModuleTests
{
    /// <summary>Joins the chain after HallModule and records what is passed on to it.</summary>
    private class After : BaseModule
    {
        /// <summary>
        /// Every message passed on is recorded; the multi-part test reads this to see which parts
        /// HallModule let through.
        /// </summary>
        public readonly List<object> Seen = new List<object>();

        protected override bool HandleMessages(ref byte idMain, ref byte idSub, ref object obj)
        {
            Seen.Add(obj);
            return true;
        }
    }

    private static readonly HallModule Hall = HallModule.Singleton;
    /// <summary>
    /// The test password as GameServer.Md5 hashes it; expected login and reset bodies carry this
    /// text in a 33-byte field.
    /// </summary>
    private static readonly string Md5 = GameServer.Md5("pw123456");
    /// <summary>
    /// Made once and reused, since each new After joins the chain; repeated runs of the multi-part
    /// test would otherwise add more modules.
    /// </summary>
    private static After s_after;
    /// <summary>
    /// Rises on every Sync, so a wait can never be met by a value left from an earlier one.
    /// </summary>
    private static int s_sync;

    private static void Send(byte idMain, byte idSub, params object[] fields) => Host.Server.Send(idMain, idSub, fields);

    private static byte[] Str(string text, int size) => GameServer.Str(text, size);

    private static int Received() => Host.Server.Received().Count;

    private static FieldInfo Field(Type type, string name) => type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);

    /// <summary>Waits until the frames pushed before are handled.</summary>
    private static void Sync()
    {
        int n = ++s_sync;
        // n travels in two fields; it ends up both in HallPropertyEx_PrepareTimeOut, which is
        // waited on here, and in HallPropertyEx_GameFee, which the account test compares with
        // s_sync.
        Send(3, 119, n, true, n);
        Host.Frames(() => HallPropertyEx_PrepareTimeOut == n);
    }

    private static byte[] Bytes(params object[] fields)
    {
        var body = new MemoryStream();
        var writer = new BinaryWriter(body);
        // dynamic makes each value pick its BinaryWriter.Write overload at run time, so sizes
        // follow the types: Bytes(7) is the four little-endian bytes 07 00 00 00, a bool is one
        // byte, (ushort)1 is two, and a byte[] is written raw.
        foreach (dynamic field in fields)
        {
            writer.Write(field);
        }
        return body.ToArray();
    }

    private static byte[] Last(int skip, byte idMain, byte idSub)
    {
        Host.Frames(() => Host.Sent(skip, idMain, idSub).Count > 0);
        // Sent lists the matching frames in order, so Last() is the newest one.
        return Host.Sent(skip, idMain, idSub).Last().Body;
    }

    private static byte[] ReLogin()
    {
        int skip = Received();
        var items = Host.Capture();
        // The captured login result marks the relogin as done; the (4,2) body then begins with a
        // 37-byte name, a 33-byte hash and a one-byte bool, which is why callers slice [..71] or
        // [37..71].
        Hall.ReLogin();
        Host.Frames(() => items.Exists(i => i.msg is SCMLoginResult));
        return Last(skip, 4, 2);
    }

    private static byte[] Node(ushort game, ushort id, ushort users, bool match = false) =>
        Bytes(game, match, id, new byte[32], users, (ushort)100, (ushort)0, 0u, 40000u + id);

    private static byte[] NodeEx(ushort id, int level, int rule, bool box, byte boxSn) => Bytes(id, level, rule, 0, box, boxSn);

    [Fact]
    public void Login_FillsSelfInfoAndStartsTheHeartbeat()
    {
        var a = Host.Login();
        Assert.Equal(a.Id, m_selfinfo.dwUserID);
        // The fake server gives each account a dynamic id 500000 above its user id.
        Assert.Equal(a.Id + 500000, m_selfinfo.dwDynamicUserID);
        Assert.Equal("nick", m_selfinfo.Nickname);
        // The serial is the first 15 characters of the MD5 of the account name, in a 16-byte
        // field.
        Assert.Equal(Str(GameServer.Md5(a.Name).Substring(0, 15), 16), m_selfinfo.bySerialNumberJY);
        // The heartbeat interval is private, so reflection reads it: 15000 ms after login.
        Assert.Equal(15000, Field(typeof(SyComPacker), "m_heartBeatMs").GetValue(SyComPacker.Singleton));
    }

    [Fact]
    public void Login_ReLoginAfterProxyDataUsesMd5AndWrongPasswordFails()
    {
        var a = Host.Login();
        Application.LoadLevel("Test");
        // A login with the already hashed password and true; the relogin body after it must carry
        // the same name, the hash and true.
        Hall.UserLogin(a.Name, Md5, "", true);
        Host.Frames(() => Application.loadedLevelName == "RoomChoose");
        Application.LoadLevel("Test");
        Assert.Equal(Bytes(Str(a.Name, 37), Str(Md5, 33), true), ReLogin()[..71]);
        Assert.Equal("RoomChoose", Application.loadedLevelName);
        Assert.True(Hall.EnterRoom(101));
        Host.Frames(() => CurrentRoom == DictNormalRoom[101]);

        var proxied = Host.Server.AddAccount(Host.NewName(), "pw123456", "proxied");
        // Proxy data with another account's name and hash replaces the stored credentials, so the
        // next relogin uses them.
        Send(3, 13, (byte)0, Str(proxied.Name, 37), Str(Md5, 33));
        Sync();
        Assert.Equal(Bytes(Str(proxied.Name, 37), Str(Md5, 33), true), ReLogin()[..71]);

        var items = Host.Capture();
        Hall.UserLogin(a.Name, "wrong");
        Host.Frames(() => items.Exists(i => i.msg is SCMLoginResult));
        Assert.Equal("密码错误", ((SCMLoginResult)items.Find(i => i.msg is SCMLoginResult).msg).FailInfo);
        Host.Frames(() => Host.DialogShows("密码错误"));
    }

    [Fact]
    public void RoomLists_PlaceTheLoggedInUsersRooms()
    {
        Host.Login();
        ReLogin();
        var rooms = DictNormalRoom;
        // Race server 301 goes only into raceserverlist and is kept out of the normal-room
        // dictionary.
        Assert.Single(raceserverlist, r => r.server_id == 301);
        Assert.False(rooms.ContainsKey(301));
        Assert.Equal(new[] { rooms[101] }, AllNormalRooms[0][0]);
        Assert.Contains(rooms[102], AllNormalRooms[0][1]);
        Assert.Contains(rooms[103], AllNormalRooms[1][0]);
        Assert.Equal(new[] { rooms[201] }, AllPrivateRooms[0]);
        Assert.Same(rooms[201], DictPrivateRoom[1]);
        Assert.Equal(EM_ROOM_TYPE.BOX, rooms[201].roomType);
    }

    [Fact]
    public void RoomLists_KeepTheGameSortByUsersAndTakeScoreLimits()
    {
        Host.Login();
        // Six nodes, of which 115 belongs to game 2 and is left out; 301 is a match server.
        Send(3, 33, (ushort)6, Node(1, 111, 5), Node(1, 112, 6), Node(1, 113, 3), Node(1, 114, 2), Node(2, 115, 9), Node(1, 301, 0, true));
        Send(3, 79, (ushort)5, NodeEx(111, 3, 2, false, 0), NodeEx(112, 3, 2, false, 0), NodeEx(113, 1, 13, true, 7),
            NodeEx(114, 1, 3, true, 8), NodeEx(115, 1, 0, false, 0));
        Sync();
        var rooms = DictNormalRoom;
        Assert.False(rooms.ContainsKey(115));
        // Sorted by users, highest first: 112 with 6 ahead of 111 with 5; for the box rooms, 113
        // with 3 ahead of 114 with 2.
        Assert.Equal(new[] { rooms[112], rooms[111] }, AllNormalRooms[2][2]);
        Assert.Equal(new[] { rooms[113], rooms[114] }, AllPrivateRooms[3]);

        // A count of 2, then id/users pairs: 111 gets 50 and 114 gets 40, which reverses both
        // orders (111 at 50 now leads 112 at 6).
        Send(3, 142, (ushort)2, 111, 50, 114, 40);
        // Score limits as id/min/max triples: 112 gets 100 and 900, match room 301 gets 5 and 50,
        // and 999 is no known room.
        Send(3, 130, 112, 100, 900, 301, 5, 50, 999, 1, 2);
        Sync();
        Assert.Equal(new[] { 50, 6 }, AllNormalRooms[2][2].Select(r => r.users));
        Assert.Equal(new[] { rooms[114], rooms[113] }, AllPrivateRooms[3]);
        Assert.Equal(new[] { 100, 900 }, new[] { rooms[112].iMinScore, rooms[112].iMaxScore });
        Assert.Equal(50, GetRoomById(301).iMaxScore);
    }

    [Fact]
    public void EnterRoom_ConnectsLogsInOnceAndTakesTheSeat()
    {
        var a = Host.Login();
        int skip = Received();
        ServerRoom room = DictNormalRoom[102];
        Assert.True(Hall.EnterRoom(102));
        Host.Frames(() => CurrentRoom == room);
        // The connect frame carries the room's address, port and (ushort)1; the seat login (4,9)
        // begins with user id, room id and dynamic id.
        Assert.Equal(Bytes(room.dwIP, room.dwPort, (ushort)1), Last(skip, 4, 8));
        Assert.Equal(Bytes(a.Id, 102u, a.Id + 500000), Last(skip, 4, 9)[..12]);
        int users = Host.Server.Rooms.Find(r => r.Id == 102).Users;
        // The fake server seats the user at table 1, chair equal to the room's user count and
        // station one lower, with 5000 money.
        Assert.Equal(new[] { 1, users, users - 1, 5000 }, new[] { CurrTable_1, CurrChair_1, curr_station, m_selfinfo.iMoney });

        // A further (3,42) must not repeat the seat login, so (4,9) is still sent only once after
        // 400 ms.
        Send(3, 42);
        Host.Run(400);
        Assert.Single(Host.Sent(skip, 4, 9));
    }

    [Fact]
    public void EnterRoom_UnknownIdSendsNothingAndMatchServerConnects()
    {
        Host.Login();
        int skip = Received();
        Hall.SendGetGameUserNum();
        Assert.False(Hall.EnterRoom(999));
        Host.Run(300);
        Assert.Empty(Host.Sent(skip, 4, 8));
        Assert.Empty(Host.Sent(skip, 4, 13));

        // The match server push gives the port as a ushort, and the connect frame widens it to a
        // uint (40301u); the seat login carries server 301 at byte offset 4.
        Send(7, 42, 0x0100007Fu, (ushort)40301, (ushort)301);
        Assert.Equal(Bytes(0x0100007Fu, 40301u, (ushort)1), Last(skip, 4, 8));
        Assert.Equal(301u, BitConverter.ToUInt32(Last(skip, 4, 9), 4));
        Send(8, 97, 0, new byte[256], 0, 0, 0, 15, (byte)0, 0, 0, 0, 1, 1, 0, 0, 0, 0, 0, 0, (byte)0, (byte)0, 0, (ushort)0, (byte)0, (byte)0, (byte)0);
        Sync();
        Assert.Equal(301, HallLogic.CurrentRoomId);
    }

    [Fact]
    public void Tally_SetsEachMoneyTypeAndIgnoresUnknown()
    {
        Host.Login();
        for (int type = 0; type < 6; type++)
        {
            // Each value is 2^32 + 100 + type, and only its low 32 bits must land: type 0 gives
            // 4294967396, stored as 100. Unknown type 9 is ignored.
            Send(8, 64, type, (1L << 32) + 100 + type);
        }
        Send(8, 64, 9, 7L);
        Sync();
        Assert.Equal(new[] { 100, 101, 102, 103, 104, 105 }, new[]
        {
            UserDataEx.CommonInfo.iMoney, UserDataEx.CommonInfo.iScore, m_selfinfo.mHonor,
            m_selfinfo.mDaShiFen, _iGoldIngots, UserDataEx.userData.iGoldPoint
        });
    }

    [Fact]
    public void AccountUpdates_ApplyToTheUserAndSkipOtherUsers()
    {
        var a = Host.Login();
        uint other = a.Id + 1;
        int prizes = WPServer_RespLoginPriseInfoAll.Items.Count;
        PswChanged = false;
        Send(3, 244, 3, 20301231);
        Send(3, 246, 88);
        Send(3, 103, 700, 800);
        Send(3, 105, Str("<u/>", 5));
        Send(3, 161, (ushort)2, 10, 20);
        // Frames carrying a user id apply only to the logged-in user: honor becomes 11, not 12,
        // and DaShiFen 14, not 15.
        Send(3, 124, a.Id, 11L);
        Send(3, 124, other, 12L);
        Send(3, 253, a.Id, 14);
        Send(3, 253, other, 15);
        Send(3, 111, (int)a.Id, true);
        Send(3, 111, (int)other, false);
        Sync();
        Assert.Equal(new[] { 3, 20301231, 88, 700, 800, 11, 14 }, new[] { UserDataEx.userData.iVip, UserDataEx.userData.iVipExpired,
            _iGoldIngots, UserDataEx.CommonInfo.iMoney, UserDataEx.CommonInfo.iScore, m_selfinfo.mHonor, m_selfinfo.mDaShiFen });
        Assert.Equal("<u/>", UserDataEx.XmlInfo);
        Assert.Equal(new[] { 10, 20 }, WPServer_RespLoginPriseInfoAll.Items.Skip(prizes));
        Assert.True(PswChanged);
        // GameFee equals the latest Sync counter, because the (3,119) frame also sets it.
        Assert.Equal(s_sync, HallPropertyEx_GameFee);

        // A (3,126) frame for the player replaces honor again (13), and the one for another user
        // is skipped.
        Send(3, 126, a.Id, 13L);
        Send(3, 126, other, 16L);
        Sync();
        Assert.Equal(13, m_selfinfo.mHonor);
    }

    [Fact]
    public void Bindings_StoreOnlyOnSuccessAndAskForFreshUserData()
    {
        var a = Host.Login();
        int skip = Received();
        // A (3,154) result of 0 stores logo 9 and makes the client ask for fresh user data with
        // (4,5) carrying the id and 0.
        Send(3, 154, 0, 9);
        Host.Frames(() => UserDataEx.userData.iLogo == 9);
        Assert.Equal(Bytes(a.Id, 0), Last(skip, 4, 5));

        skip = Received();
        IsBoundMachineNumber = true;
        IsBoundMobile = false;
        MobileNumber = "";
        Send(3, 154, 1, 8);
        Send(3, 17, 1, 1, Str("13900000001", 16));
        Send(3, 17, 0, 4, Str("13900000002", 16));
        Send(8, 46, 1);
        Send(8, 38, 1);
        Send(5, 33, 1, true);
        Sync();
        // After the failing replies, logo and number are unchanged and no (4,5) goes out;
        // IsBoundMachineNumber, set true before, ends false.
        Assert.NotEqual(8, UserDataEx.userData.iLogo);
        Assert.Equal("", MobileNumber);
        Assert.Equal(new[] { false, false }, new[] { IsBoundMobile, IsBoundMachineNumber });
        Assert.Empty(Host.Sent(skip, 4, 5));

        Send(3, 17, 0, 2, Str("13900000003", 16));
        Send(8, 46, 0);
        Send(5, 33, 0, true);
        Sync();
        Assert.Equal("13900000003", MobileNumber);
        Assert.Equal(new[] { true, true }, new[] { IsBoundMobile, IsBoundMachineNumber });
        // The successful replies store the number, set both flags and send two fresh user-data
        // requests.
        Host.Frames(() => Host.Sent(skip, 4, 5).Count == 2);
    }

    [Fact]
    public void LoginInfo_AppliesForTheUserAndRegInfoForAnyone()
    {
        var a = Host.Login();
        Send(8, 36, a.Id, true, true, false, true, false, Str("13800000002", 16));
        // The (8,36) frame for another user is skipped, while (5,39) reg info below applies
        // whatever id it carries, here 777.
        Send(8, 36, a.Id + 1, false, false, true, false, true, Str("13800000001", 16));
        Sync();
        Assert.Equal("13800000002", MobileNumber);
        Assert.Equal(new[] { true, true, false, true, false }, new[] { IsBoundMachineNumber, ChangedAccount,
            ChangedNickName, ChangedPassword, ChangedSex });

        Send(5, 39, 777u, false, false, false, false, false, Str("13800000003", 16));
        Sync();
        Assert.Equal("13800000003", MobileNumber);
        Assert.Equal(777u, UserDataEx.userData.dwUserId);
    }

    [Fact]
    public void UserData_ForSelfAndTableUsersAndVipName()
    {
        var a = Host.Login();
        var tableUser = new ST_Simple_TableUser_EX { userID = a.Id + 1 };
        table_users.Add(tableUser);
        Send(3, 152, a.Id, 4, 5, 1, 2, 3);
        // A (3,152) frame for a user in table_users sets that entry's head index, and (8,49) with
        // true marks it VIP.
        Send(3, 152, a.Id + 1, 6, 0, 0, 1, 0);
        Send(8, 49, a.Id, true, (byte)3);
        Send(8, 49, a.Id, false, (byte)5);
        Send(8, 49, a.Id + 1, true, (byte)6);
        Sync();
        WPServer_UserData me = UserDataEx.userData;
        Assert.Equal(new[] { 4, 5, 1, 2, 3 }, new[] { me.iLogo, me.iGoldPoint, me.iMobileBindState, me.iVip, me.iVipExpired });
        Assert.True(tableUser.HeadIndex == 6 && tableUser.IsVip);
        Assert.Equal(2, curr_station);

        // The pending VIP nickname is a private BaseModule field; a failed (3,252) discards it, so
        // the 0 that follows changes nothing until it is set again.
        FieldInfo pending = Field(typeof(BaseModule), "m_newNickName_Vip");
        pending.SetValue(Hall, "vip");
        Send(3, 252, 1);
        Send(3, 252, 0);
        Sync();
        Assert.Equal("nick", m_selfinfo.Nickname);
        pending.SetValue(Hall, "vip");
        Send(3, 252, 0);
        Sync();
        Assert.Equal("vip", m_selfinfo.Nickname);
    }

    [Fact]
    public void PasswordReset_KeepsTheMd5ForReLoginOnlyOnSuccess()
    {
        var a = Host.Login();
        Send(8, 81, 0, Str(Md5, 33));
        // A failed reset (result 1) must not replace the hash kept for relogin; the later success
        // with the new hash does.
        Send(5, 41, 1, Str("bad", 33));
        Sync();
        Assert.Equal(Bytes(Str(Md5, 33), true), ReLogin()[37..71]);

        a.Password = "pw654321";
        Send(5, 41, 0, Str(GameServer.Md5(a.Password), 33));
        Sync();
        Assert.Equal(Bytes(Str(GameServer.Md5(a.Password), 33), true), ReLogin()[37..71]);
    }

    [Fact]
    public void RequestType_IsEchoed()
    {
        Host.Login();
        int skip = Received();
        Send(3, 48, 7);
        Assert.Equal(Bytes(7), Last(skip, 4, 10));
    }

    [Fact]
    public void Requests_ReachTheServerWithTheirFields()
    {
        var a = Host.Login();
        int skip = Received();
        // The (3,227) request with byte 0 is answered by the client with the same ids and byte 1.
        Send(3, 227, (byte)0);
        Assert.Equal(Bytes((byte)1), Last(skip, 3, 227));
        Hall.SendHallQueneJoin(1);
        Hall.SendMacthRank(301, 5);
        Hall.SendGetGameUserNum();
        Hall.SendGetJettonMoney();
        Hall.SendBindInfo();
        Hall.SendCutGameServer(1);
        Hall.ModifyInfo(a.Id, 1, "login", "nick2", "new", "old");
        Assert.Equal(Bytes((byte)1, (byte)0, 0), Last(skip, 4, 14));
        Assert.Equal(Bytes(1, 301, 5, 0), Last(skip, 4, 15));
        Assert.Equal(Bytes((ushort)1), Last(skip, 4, 13));
        Assert.Equal(Bytes(a.Id, (ushort)1), Last(skip, 4, 12));
        Assert.Equal(Bytes(0u), Last(skip, 4, 16));
        Assert.Equal(Bytes((byte)1), Last(skip, 4, 11));
        Assert.Equal(Bytes(a.Id, (byte)1, Str("login", 37), Str("nick2", 37), Str("new", 33), Str("old", 33)), Last(skip, 4, 6));
    }

    [Fact]
    public void MultiPart_HeadAndBodyPassOnTailIsConsumedWithItems()
    {
        Host.Login();
        s_after = s_after ?? new After();
        s_after.Seen.Clear();
        var items = Host.Capture();
        // The first byte is the part: 0 head, 1 body, 2 tail. The head and body pass on to After,
        // while the tail stops here and reaches the screen holding every part's payload: [1,2],
        // [3], [4].
        Send(3, 109, (byte)0, (byte)1, (byte)2);
        Send(3, 109, (byte)1, (byte)3);
        Send(3, 109, (byte)2, (byte)4);
        Sync();
        Assert.Equal(new byte[] { 0, 1 }, s_after.Seen.OfType<CHeadBodyTail>().Select(p => p.byPart));
        var tail = items.Select(i => i.msg).OfType<CHeadBodyTail>().Single(p => p.isTail);
        Assert.Equal(new[] { new byte[] { 1, 2 }, new byte[] { 3 }, new byte[] { 4 } }, tail.Items);
    }
}
