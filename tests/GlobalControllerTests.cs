/*
 * Drives GlobalController through login results, dropped connections with their automatic
 * relogins, enter-room replies, arrival caching, hint flags and the Wi-Fi ISP query. It watches
 * the effects on the loaded level, HintBox, the DialogXlch dialog, static flags and the frames the
 * fake server received. EnterReply and IspQuery build the two server frames the tests reuse.
 * Host.Sent(skip, main, sub) counts only frames received after the skip index, so each test
 * records Host.Server.Received().Count just before the action it measures. Tests that change
 * PlatformHelper.NetWork restore it in finally, because it is static and shared by later tests.
 */
using System.Diagnostics;
using System.Threading;
using Eldeto.Common;
using UnityEngine;
using Xunit;

public class GlobalControllerTests
{
    /// <summary>
    /// Hint text expected while the client reconnects after losing the server.
    /// </summary>
    private const string Lost = "网络异常, 正在重新登录...";

    /// <summary>Another user's arrival, then the enter-room reply that must empty the arrival cache.</summary>
    private static void EnterReply(int res, int flag, int otherGs, string info)
    {
        Host.Server.Send(3, 94, 1u);
        // Waiting here makes sure the arrival has been cached before the reply comes, so a later
        // empty cache proves the reply cleared it.
        Host.Frames(() => GlobalController.UserComeInRoomEXMsgCache.Count > 0);
        // res is the result, the 256-byte info text is what the error dialog shows, and flag and
        // otherGs choose how the error is handled; every other field stays the same on each call.
        Host.Server.Send(8, 97, res, GameServer.Str(info, 256), flag, otherGs, 0, 15, (byte)0, 0, 0, 0, 1, 1, 0, 5000,
            0, 0, 0, 0, (byte)0, (byte)0, 0, (ushort)0, (byte)0, (byte)0, (byte)0);
    }

    private static void IspQuery(string url)
    {
        // The URL goes in a 256-byte field and the ISP name in a 32-byte one; the four ints come
        // back as HttpModel.WifiIds.
        Host.Server.Send(2, 9, GameServer.Str(url, 256), GameServer.Str("unicom", 32), 11, 12, 13, 14);
    }

    [Fact]
    public void LoginResult_SavesTheUserAndOpensRoomChoose()
    {
        GameServer.Account account = Host.Login();
        // Login stores the id in three places: SelfUserInfo, BaseConfig, and PlayerPrefs under
        // "UserId" as a string.
        Assert.Equal(account.Id, SelfUserInfo.UserId);
        Assert.Equal(account.Id.ToString(), PlayerPrefs.GetString("UserId"));
        Assert.Equal(account.Id, BaseConfig.Instance().LoginUserId);
    }

    [Fact]
    public void LoginResult_RejoinsAKnownRoomAndConsumesAFullMatchWait()
    {
        Host.Reset();
        Global.bIsBreakReturn = false;
        GameServer.Account inRoom = Host.Server.AddAccount(Host.NewName(), "pw123456", "nick");
        // A server id on the account makes the login result send exactly one connect frame (4,8)
        // toward that room instead of opening RoomChoose, so the level stays Test.
        inRoom.ServerId = 101;
        int skip = Host.Server.Received().Count;
        HallModule.Singleton.UserLogin(inRoom.Name, "pw123456");
        Host.Frames(() => Global.bIsBreakReturn);
        Assert.Single(Host.Sent(skip, 4, 8));
        Assert.Equal("Test", Application.loadedLevelName);

        Host.Reset();
        GameServer.Account waiting = Host.Server.AddAccount(Host.NewName(), "pw123456", "nick");
        HallModule.Singleton.UserLogin(waiting.Name, "pw123456");
        // The (7,38) push with NORMAL is sent only once Count reads 4, and must raise it to 5;
        // once login completes, the full-match wait must be cleared and the level left as Test.
        Assert.True(SpinWait.SpinUntil(() => SyComPacker.Singleton.Count == 4, 3000));
        Host.Server.Send(7, 38, (int)eUiHintPush.NORMAL);
        Assert.True(SpinWait.SpinUntil(() => SyComPacker.Singleton.Count == 5, 3000));
        Host.Frames(() => BaseConfig.Instance().LoginUserId == waiting.Id);
        Assert.False(GlobalController.IsWaiting_FullMatch);
        Assert.Equal("Test", Application.loadedLevelName);
    }

    [Fact]
    public void DroppedConnection_ShowsTheHintAndLogsInAgain()
    {
        Host.Login();
        // Loading Test first makes the later switch to RoomChoose proof that the relogin finished.
        Application.LoadLevel("Test");
        int skip = Host.Server.Received().Count;
        Host.Server.DropClients();
        Host.Frames(() => HintBox.IsShown);
        Assert.Equal(Lost, HintBox.Text);
        Host.Frames(() => Application.loadedLevelName == "RoomChoose");
        Assert.False(HintBox.IsShown);
        // Exactly one login frame (4,2) is resent, because the first relogin succeeds.
        Assert.Single(Host.Sent(skip, 4, 2));
    }

    [Fact]
    public void ReLogin_FiveRetriesThenADialogWhoseOkRestoresTheBudget_MissingUserGoesStraightToIt()
    {
        GameServer.Account account = Host.Login();
        // A first drop that recovers (hint shown, then hidden) comes before the password change,
        // so the rounds below start from a used session.
        Host.Server.DropClients();
        Host.Frames(() => HintBox.IsShown);
        Host.Frames(() => !HintBox.IsShown);
        // With the password changed on the server, every automatic relogin now fails.
        account.Password = "changed";
        for (int round = 0; round < 2; round++)
        {
            int skip = Host.Server.Received().Count;
            Host.Server.DropClients();
            Host.Frames(() => Host.DialogShows("密码错误"));
            // Five failed login frames exhaust the retries before the dialog shows; the second
            // round seeing five again proves that OK restored the budget.
            Assert.Equal(5, Host.Sent(skip, 4, 2).Count);
            Assert.True(HintBox.IsShown);
            Assert.Equal("密码错误", HintBox.Text);
            DialogXlch.Instance.ClickOK();
            Assert.Equal("Start", Application.loadedLevelName);
            Assert.False(HintBox.IsShown);
        }

        int before = Host.Server.Received().Count;
        // This name was never added to the fake server, so the failure skips the retries: a single
        // login frame, then the dialog.
        HallModule.Singleton.UserLogin(Host.NewName(), "pw123456");
        Host.Frames(() => Host.DialogShows("用户不存在"));
        Assert.Single(Host.Sent(before, 4, 2));
    }

    [Fact]
    public void EnterRoomSuccessOnConnecting_DropsTheCutGameAndOpensRoomChoose()
    {
        Host.Login();
        Application.LoadLevel("Connecting");
        // bIsBreakReturn marks a cut game; a success reply while on Connecting must send one
        // (4,11), clear the flag and move to RoomChoose.
        Global.bIsBreakReturn = true;
        int skip = Host.Server.Received().Count;
        EnterReply(0, 0, 0, string.Empty);
        Host.Frames(() => Host.Sent(skip, 4, 11).Count == 1);
        Assert.Equal("RoomChoose", Application.loadedLevelName);
        Assert.False(Global.bIsBreakReturn);
        Assert.Empty(GlobalController.UserComeInRoomEXMsgCache);
    }

    [Fact]
    public void EnterRoomErrors_FullToRoomChoose_OtherServerLogsInAgain_OthersBackToStart()
    {
        Host.Login();
        EnterReply(1, (int)EM_ERR_ENTER_ROOM.EM_FALG_FULL, 0, "房间已满");
        Host.Frames(() => Host.DialogShows("房间已满"));
        Assert.Empty(GlobalController.UserComeInRoomEXMsgCache);
        // Loading Test before each OK makes the level that OK leads to visible.
        Application.LoadLevel("Test");
        DialogXlch.Instance.ClickOK();
        Assert.Equal("RoomChoose", Application.loadedLevelName);

        int skip = Host.Server.Received().Count;
        // Same full flag, but a nonzero otherGs makes OK show the info as a hint, log in again
        // with one (4,2) and then open RoomChoose.
        EnterReply(1, (int)EM_ERR_ENTER_ROOM.EM_FALG_FULL, 7, "在其他游戏中");
        Host.Frames(() => Host.DialogShows("在其他游戏中"));
        Assert.Empty(GlobalController.UserComeInRoomEXMsgCache);
        Application.LoadLevel("Test");
        DialogXlch.Instance.ClickOK();
        Assert.True(HintBox.IsShown);
        Assert.Equal("在其他游戏中", HintBox.Text);
        Host.Frames(() => Application.loadedLevelName == "RoomChoose");
        Assert.Single(Host.Sent(skip, 4, 2));

        // Any other error leads back to Start and also leaves the socket closed.
        EnterReply(1, (int)EM_ERR_ENTER_ROOM.EM_FLAG_NO_GOLD, 0, "金币不足");
        Host.Frames(() => Host.DialogShows("金币不足"));
        Assert.Empty(GlobalController.UserComeInRoomEXMsgCache);
        DialogXlch.Instance.ClickOK();
        Assert.Equal("Start", Application.loadedLevelName);
        Assert.False(SyComPacker.Singleton.IsConnected);
    }

    [Fact]
    public void Arrivals_OfOtherUsersAreCachedUntilThePlayersOwn()
    {
        GameServer.Account account = Host.Login();
        // The player's own arrival leaves the cache empty; arrivals of others pile up and are
        // dropped once the player's own arrives.
        Host.Server.Send(3, 94, account.Id);
        Host.Frames(() => GlobalController.UserComeInRoomEXMsgCache.Count == 0);
        Host.Server.Send(3, 94, account.Id + 1);
        Host.Server.Send(3, 94, account.Id + 2);
        Host.Frames(() => GlobalController.UserComeInRoomEXMsgCache.Count == 2);
        Host.Server.Send(3, 94, account.Id);
        Host.Frames(() => GlobalController.UserComeInRoomEXMsgCache.Count == 0);
    }

    [Fact]
    public void HintEx_SessionEndingFlagsLeadToStart_OtherFlagsPop()
    {
        Host.Login();
        // Flags 1, 1024 and 2048 end the session: the dialog shows the hint and OK returns to
        // Start. Flag 4 only pops the message and leaves the dialog hidden.
        foreach (int flag in new[] { 1, 1024, 2048 })
        {
            Application.LoadLevel("RoomChoose");
            Host.Server.Send(3, 50, flag, GameServer.Str("hint " + flag, 256));
            Host.Frames(() => Host.DialogShows("hint " + flag));
            DialogXlch.Instance.ClickOK();
            Assert.Equal("Start", Application.loadedLevelName);
        }
        string pop = Host.NewName();
        Host.Server.Send(3, 50, 4, GameServer.Str(pop, 256));
        Host.Frames(() => PopMessageUtil.LastMessage == pop);
        Assert.False(DialogXlch.Instance.gameObject.activeSelf);
    }

    [Fact]
    public void WifiIspQuery_InTimeFillsHttpModelAndGoesOnToLogin()
    {
        Host.Reset();
        int net = PlatformHelper.NetWork;
        try
        {
            PlatformHelper.NetWork = (int)EM_NET_TYPE.WIFI;
            // On Wi-Fi the task shows the hint and waits; 300 ms later the level is still Test.
            GlobalController.DoTask(CONTROLLER_TASK_TYPE.GetWifiIspId);
            Assert.True(HintBox.IsShown);
            Host.Run(300);
            Assert.Equal("Test", Application.loadedLevelName);
            IspQuery("http://isp.example/in-time");
            Host.Frames(() => Application.loadedLevelName == "Connecting");
            Assert.Equal("http://isp.example/in-time", HttpModel.Singleton.Url);
            Assert.Equal("unicom", HttpModel.Singleton.IspName);
            Assert.Equal(new[] { 11, 12, 13, 14 }, HttpModel.Singleton.WifiIds);
            Assert.False(HintBox.IsShown);
            // After an answer in time, the timer must not fire a second move: 1500 ms later the
            // level is still Test.
            Application.LoadLevel("Test");
            Host.Run(1500);
            Assert.Equal("Test", Application.loadedLevelName);
        }
        finally
        {
            PlatformHelper.NetWork = net;
        }
    }

    [Fact]
    public void WifiIspQuery_WithoutAReplyTheTimerLogsIn_OtherNetworksLogInAtOnce()
    {
        Host.Reset();
        int net = PlatformHelper.NetWork;
        try
        {
            PlatformHelper.NetWork = (int)EM_NET_TYPE.NONE;
            var clock = Stopwatch.StartNew();
            // With no reply, the timer alone moves to Connecting, which the test bounds at 1.4 to
            // 2.5 seconds.
            GlobalController.DoTask(CONTROLLER_TASK_TYPE.GetWifiIspId);
            Host.Frames(() => Application.loadedLevelName == "Connecting");
            Assert.InRange(clock.ElapsedMilliseconds, 1400, 2500);
            Assert.False(HintBox.IsShown);
            var items = Host.Capture();
            // The late reply still reaches the screen as WCServer_IspQueryCmd, but must not change
            // HttpModel.Url.
            IspQuery("http://isp.example/late");
            Host.Frames(() => items.Exists(i => i.msg is WCServer_IspQueryCmd));
            Assert.NotEqual("http://isp.example/late", HttpModel.Singleton.Url);

            PlatformHelper.NetWork = (int)EM_NET_TYPE.MOBILE;
            Application.LoadLevel("Test");
            GlobalController.DoTask(CONTROLLER_TASK_TYPE.GetWifiIspId);
            // On mobile the move to Connecting happens within the DoTask call, with no frame run.
            Assert.Equal("Connecting", Application.loadedLevelName);
        }
        finally
        {
            PlatformHelper.NetWork = net;
        }
    }
}
