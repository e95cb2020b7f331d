/*
 * Checks core client plumbing against a fake server: ProtobufHelper's round trip and its
 * fallbacks, a pushed reply arriving decoded, the register-info newbie flag, and how connection
 * failures are reported. Each test sets up a session with Host.Login or Host.Reset and starts a
 * message list with Host.Capture. Host.Server.Send then pushes a frame by main and sub id, and
 * Host.Frames runs frames until its condition holds. Messages appended to the captured list are
 * searched by type, so every Frames wait must come before the Find that reads the message.
 */
using System;
using System.Net.Sockets;
using Eldeto.Common;
using ProtoBuf;
using Xunit;

public class CoreTests
{
    [ProtoContract]
    public class Card
    {
        [ProtoMember(1)] public int Rank;
        [ProtoMember(2)] public string Suit;
    }

    [Fact]
    public void ProtobufHelper_RoundTripsAndGivesTheDefaultOnMalformedBytes()
    {
        Card back = ProtobufHelper.Deserialize<Card>(ProtobufHelper.Serialize(new Card { Rank = 12, Suit = "spade" }));
        Assert.Equal(12, back.Rank);
        Assert.Equal("spade", back.Suit);

        var fallback = new Card();
        byte[] malformed = { 0x0A, 0xFF, 0xFF };
        // These bytes are not a valid message, so the overload with a fallback hands back that
        // very instance and the generic one gives null.
        Assert.Same(fallback, ProtobufHelper.Deserialize(malformed, fallback));
        Assert.Null(ProtobufHelper.Deserialize<Card>(malformed));
    }

    [Fact]
    public void WebSnReply_ReachesTheScreenDecoded()
    {
        Host.Login();
        var items = Host.Capture();
        // The serial goes out as a 33-byte text field; the trailing 2 is the result code the test
        // expects to read back as Error_McWrite.
        Host.Server.Send(3, 20, GameServer.Str("SN-20261214-abcdef", 33), 2);
        Host.Frames(() => items.Exists(i => i.msg is WP_WPServerGetWebSnResp));
        var resp = (WP_WPServerGetWebSnResp)items.Find(i => i.msg is WP_WPServerGetWebSnResp).msg;
        Assert.Equal("SN-20261214-abcdef", resp.WebSN);
        Assert.Equal(WP_WPServerGetWebSnResp.RES_TYPE.Error_McWrite, resp.ResType);
    }

    [Fact]
    public void GetRegInfo_TellsWhetherTheMachineIsNew()
    {
        GameServer.Account account = Host.Login();
        // Binding the machine id to the logged-in account on the fake server makes the first query
        // come back as not new.
        Host.Server.Machines["machine-bound"] = account.Id;

        SyComPacker.Singleton.SendMsg(new WRServer_GetRegInfo_Req("machine-bound", 1));
        Host.Frames(() => HallLogic.MachineNumberIsNewbie == false && HallLogic.UserDataEx.userData.dwUserId == account.Id);

        // The second query uses an id the server has never seen, so the newbie flag must turn
        // true.
        SyComPacker.Singleton.SendMsg(new WRServer_GetRegInfo_Req("machine-new", 1));
        Host.Frames(() => HallLogic.MachineNumberIsNewbie);
    }

    [Fact]
    public void Connection_ReportsRefusedConnectDropAndClose()
    {
        Host.Reset();
        var items = Host.Capture();
        // Nothing listens on this loopback port, so Connect fails at once and a task result of
        // type 192 carrying the socket's ConnectionRefused code still reaches the screen.
        Assert.False(SyComPacker.Singleton.Connect("127.0.0.1", 9));
        Host.Frames(() => items.Exists(i => i.msg is SCMTaskResult));
        var task = (SCMTaskResult)items.Find(i => i.msg is SCMTaskResult).msg;
        Assert.Equal(192, task.TaskType);
        Assert.Equal((int)SocketError.ConnectionRefused, task.ErrorCode);

        Host.Login();
        items = Host.Capture();
        // A drop by the server counts as an error, while the client's own Disconnect below gives
        // IsError false.
        Host.Server.DropClients();
        Host.Frames(() => items.Exists(i => i.msg is SCMDisconnectOrHeartMissed));
        Assert.True(((SCMDisconnectOrHeartMissed)items.Find(i => i.msg is SCMDisconnectOrHeartMissed).msg).IsError);

        Host.Login();
        items = Host.Capture();
        HallModule.Singleton.Disconnect();
        Host.Frames(() => items.Exists(i => i.msg is SCMDisconnectOrHeartMissed));
        Assert.False(((SCMDisconnectOrHeartMissed)items.Find(i => i.msg is SCMDisconnectOrHeartMissed).msg).IsError);

        Host.Login();
        // Within OutOfReach the reconnect attempts are expected to fail: five connect results of
        // type 192 come in before the dialog shows, and its OK returns to Start.
        Host.OutOfReach(() =>
        {
            items = Host.Capture();
            Host.Server.DropClients();
            Host.Frames(() => Host.DialogShows("网络异常, 正在重新登录..."));
            Assert.Equal(5, items.FindAll(i => i.msg is SCMTaskResult t && t.TaskType == 192).Count);
            DialogXlch.Instance.ClickOK();
            Assert.Equal("Start", UnityEngine.Application.loadedLevelName);
        });
    }
}
