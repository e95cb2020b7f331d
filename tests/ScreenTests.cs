/*
 * Drives the third-party login screen (ClickOtherLoginBtn) and the quick sign-up form
 * (FastRegister) by sending them Unity messages by hand. The tests then check static game state,
 * PlayerPrefs, the loaded scene, dialogs and the packets the server records. Each scenario starts
 * from Host.Reset and builds its components on fresh GameObjects. It then waits with Host.Frames
 * for a condition, or with Host.Run for a fixed number of frames. Host.Sent is given a
 * received-packet count taken before the action, so packets from earlier steps are not counted.
 */
using System;
using System.Net.Sockets;
using Eldeto.Common;
using UnityEngine;
using Xunit;

public class ScreenTests
{
    /// <summary>
    /// Last form built by Form. Fill writes into it, and Form deactivates it before making the next
    /// one, so only the newest form is active.
    /// </summary>
    private static FastRegister s_form;

    private static T Add<T>() where T : MonoBehaviour
    {
        // Each widget gets its own GameObject with a unique name, and the screen's fields are
        // linked by reference, not by hierarchy.
        return new GameObject(Host.NewName()).AddComponent<T>();
    }

    /// <summary>Starts a logging-in screen on platform; the platform hands back token. Returns the server's frame count before.</summary>
    private static int Logining(string platform, string token, bool bound = false, string parameters = null)
    {
        Host.Reset();
        // Unless the user is meant to be already bound, the chained assignment empties the bind
        // flag, the username and both passwords, so the screen acts as on a first login.
        if (!bound)
        {
            GlobalData.HasBindOtherAccount = SelfUserInfo.Username = SelfUserInfo.Password = SelfUserInfo.Password_Other = string.Empty;
        }
        GlobalData.PlatformName = platform;
        PlatformHelper.LoginToken = token;
        PlatformHelper.ThirdParameters = parameters;
        // Taken before the screen starts, so the returned count excludes every packet sent before
        // this login.
        int skip = Host.Server.Received().Count;
        var screen = Add<ClickOtherLoginBtn>();
        screen.loadingPic = Add<UISprite>();
        // Start is sent directly because the component is not started by a scene load; the screen
        // begins its login from there.
        screen.gameObject.SendMessage("Start");
        return skip;
    }

    private static GameServer.Account LoggedIn()
    {
        string token = Host.NewName();
        Logining("QQ", token);
        Host.Frames(() => Application.loadedLevelName == "RoomChoose");
        // Leaving RoomChoose for Test lets later waits detect a new switch back to RoomChoose.
        Application.LoadLevel("Test");
        // Tokens maps the platform token to the account the server created for it.
        return Host.Server.Tokens[token];
    }

    [Fact]
    public void QqLogin_StoresTheUserAsksBindInfoAndOpensTheRoomList()
    {
        string token = Host.NewName();
        Logining("QQ", token);
        Host.Frames(() => Application.loadedLevelName == "RoomChoose");
        GameServer.Account account = Host.Server.Tokens[token];
        // The third-party password is saved as the MD5 of the account's password, both in
        // SelfUserInfo and in PlayerPrefs.
        string md5 = GameServer.Md5(account.Password);
        Assert.Equal(account.Name, GlobalData.CurrentUser.LoginName);
        Assert.Equal(account.Name, SelfUserInfo.Username);
        Assert.Equal(md5, SelfUserInfo.Password_Other);
        Assert.Equal(account.Name, PlayerPrefs.GetString("Username"));
        Assert.Equal(md5, PlayerPrefs.GetString("Password_Other"));
        Assert.Equal("QQ", GlobalData.HasBindOtherAccount);

        account.Mobile = "13800138000";
        // Logging in again with the binding kept, after a mobile is set on the account, should
        // fill bind_mobile_number with that mobile.
        Logining("QQ", token, true);
        Host.Frames(() => Application.loadedLevelName == "RoomChoose" && GlobalData.bind_mobile_number == account.Mobile);
        // A 6/123 message carrying account.Id + 1 and the same mobile is expected to clear the
        // stored number.
        Host.Server.Send(6, 123, account.Id + 1, GameServer.Str(account.Mobile, 16));
        Host.Frames(() => GlobalData.bind_mobile_number == string.Empty);
    }

    [Fact]
    public void OtherPlatform_LogsInWithTheSavedSpecialInputAndSendsNothingWithout()
    {
        string token = Host.NewName();
        // For a platform other than QQ, the token comes from the SpecialInput preference, so the
        // LoginToken "unused" plays no part.
        PlayerPrefs.SetString("SpecialInput", token);
        Logining("UC", "unused");
        Host.Frames(() => Application.loadedLevelName == "RoomChoose");
        Assert.Equal(Host.Server.Tokens[token].Name, SelfUserInfo.Username);

        PlayerPrefs.SetString("SpecialInput", string.Empty);
        int skip = Logining("UC", "unused");
        // With an empty SpecialInput, 200 frames pass with no 4/3 packet and no scene change.
        Host.Run(200);
        Assert.Empty(Host.Sent(skip, 4, 3));
        Assert.Equal("Test", Application.loadedLevelName);
    }

    [Fact]
    public void CancelledSignIn_GoesBackToStart()
    {
        GlobalData.LastScenes = "Register";
        // An empty platform token counts as a cancelled sign-in. Start loads at once, before any
        // frame runs, even though LastScenes says Register.
        int skip = Logining("QQ", string.Empty);
        Assert.Equal("Start", Application.loadedLevelName);
        Host.Run(100);
        Assert.Empty(Host.Sent(skip, 4, 3));
    }

    [Fact]
    public void LoginType_IsThePayCodeOfThePlatformParametersElse1()
    {
        // With payCode 7 in the parameters, the login packet's first ushort is 7. JSON without
        // payCode falls back to 1.
        foreach (var (parameters, type) in new[] { ("{\"payCode\":\"7\"}", 7), ("{\"uid\":\"5\"}", 1) })
        {
            int skip = Logining("QQ", Host.NewName(), false, parameters);
            Host.Frames(() => Host.Sent(skip, 4, 3).Count == 1);
            Assert.Equal(type, BitConverter.ToUInt16(Host.Sent(skip, 4, 3)[0].Body, 0));
        }
    }

    [Fact]
    public void LoginScreen_FailuresAndHints_ShowADialogWhoseOkGoesToStart()
    {
        LoggedIn();
        // A 3/37 message with 0 first shows no dialog. The same sub id with 1 first, inside Check,
        // shows its text.
        Host.Server.Send(3, 37, 0, GameServer.Str("成功", 256));
        Host.Run(150);
        Assert.False(Host.DialogShows("成功"));

        // Reloads Test, sends the sub id under main id 3, waits for the dialog, then checks that
        // OK loads Start.
        void Check(byte idSub, string text, params object[] fields)
        {
            Application.LoadLevel("Test");
            Host.Server.Send(3, idSub, fields);
            Host.Frames(() => Host.DialogShows(text));
            DialogXlch.Instance.ClickOK();
            Assert.Equal("Start", Application.loadedLevelName);
        }
        Check(37, "登录游戏服务器失败", 1, GameServer.Str("登录游戏服务器失败", 256));
        Check(66, "提示", GameServer.Str("提示", 256));
        Check(50, "扩展提示", 0, GameServer.Str("扩展提示", 256));
        // 144 carries no fields; the dialog shows a fixed network-lost text.
        Check(144, "网络连接断开，请重新登录！");

        // A refused login shows its reason, and the platform replies after it complete nothing
        // (the stand-in answers under its own lock, so its replies wait until the refusal is shown).
        lock (Host.Server)
        {
            int skip = Logining("QQ", Host.NewName());
            Host.Frames(() => Host.Sent(skip, 4, 3).Count == 1);
            // The refusal text is shown with its square brackets turned into round ones:
            // "[123456]" appears as "(123456)".
            Host.Server.Send(3, 6, 1, 0u, GameServer.Str("登录失败[123456]", 256));
            Host.Frames(() => Host.DialogShows("登录失败(123456)"));
        }
        // The lock is released here, so the platform's replies now arrive, yet the username stays
        // empty.
        Host.Run(150);
        Assert.Equal(string.Empty, SelfUserInfo.Username);
        DialogXlch.Instance.ClickOK();
        Assert.Equal("Start", Application.loadedLevelName);
    }

    [Fact]
    public void LoginScreen_OnlineListCutReturnAndReconnectData()
    {
        GameServer.Account me = LoggedIn();
        int skip = Host.Server.Received().Count;
        // An online list of two entries, sent after login, leaves the scene on Test.
        Host.Server.Send(3, 40, (ushort)2, me.Id, 3, 2, me.Id + 1, 0, 0);
        Host.Run(150);
        Assert.Equal("Test", Application.loadedLevelName);
        // A list of one entry, with other values, returns to RoomChoose and sends exactly one 4/7
        // packet whose body starts with the player's own id.
        Host.Server.Send(3, 40, (ushort)1, me.Id, 0, 2);
        Host.Frames(() => Application.loadedLevelName == "RoomChoose" && Host.Sent(skip, 4, 7).Count > 0);
        Assert.Equal(me.Id, BitConverter.ToUInt32(Assert.Single(Host.Sent(skip, 4, 7)).Body, 0));

        // Cleared so the wait proves that 3/51 sets it anew.
        BaseConfig.Instance().LastCutUserReturn = null;
        Host.Server.Send(3, 51);
        Host.Frames(() => BaseConfig.Instance().LastCutUserReturn != null);

        // An 18/6 message with the single byte 7 loads "gaming" and keeps that byte as the
        // reconnect data.
        Host.Server.Send(18, 6, (byte)7);
        Host.Frames(() => Application.loadedLevelName == "gaming");
        Assert.Equal(new byte[] { 7 }, GlobalData.cutReturnData.msg);
    }

    [Fact]
    public void LoginScreen_ConnectFailureIsRecordedAndALostLoginShowsTheNetworkText()
    {
        StatisticsUtil.LastEvent = null;
        // Inside OutOfReach the connect fails with ConnectionRefused. Its numeric code is recorded
        // as the last statistics event, then the reconnecting text shows, then the dialog_prompt3
        // text.
        Host.OutOfReach(() =>
        {
            Logining("QQ", Host.NewName());
            Host.Frames(() => StatisticsUtil.LastEvent == "Connecting: " + (int)SocketError.ConnectionRefused);
            Host.Frames(() => Host.DialogShows("网络异常, 正在重新登录..."));
            Host.Frames(() => Host.DialogShows(TextManager.Get("dialog_prompt3")));
        });
        DialogXlch.Instance.ClickOK();
        Assert.Equal("Start", Application.loadedLevelName);
    }

    [Fact]
    public void PlainLoginAfterAThirdPartyOne_LogsInAgainWithItsOwnPassword()
    {
        LoggedIn();
        // A plain login follows the QQ one. After the server drops all clients, the client must
        // log in again and reach RoomChoose.
        Host.Login();
        Application.LoadLevel("Test");
        Host.Server.DropClients();
        Host.Frames(() => Application.loadedLevelName == "RoomChoose");
    }

    private static FastRegister Form(string account, string nick, string password, string repeat)
    {
        // Every widget field is set before Start is sent. The success panel starts hidden so a
        // test can wait for it to become active.
        Host.Reset();
        if (s_form != null)
        {
            s_form.gameObject.SetActive(false);
        }
        s_form = Add<FastRegister>();
        s_form.mAccountInput = Add<UIInput>();
        s_form.mNicknameInput = Add<UIInput>();
        s_form.mPasswordInput = Add<UIInput>();
        s_form.mRePasswordInput = Add<UIInput>();
        s_form.mPasswordLabel = Add<UILabel>();
        s_form.mUsernameLabel = Add<UILabel>();
        s_form.mRegisterButton = Add<UIButton>();
        s_form.mSuccessPanel = Add<UIPanel>();
        s_form.mSuccessPanel.gameObject.SetActive(false);
        s_form.gameObject.SendMessage("Start");
        // The inputs are filled after Start, so any values Start writes to the inputs are
        // overwritten.
        Fill(account, nick, password, repeat);
        return s_form;
    }

    private static void Fill(string account, string nick, string password, string repeat)
    {
        s_form.mAccountInput.value = account;
        s_form.mNicknameInput.value = nick;
        s_form.mPasswordInput.value = password;
        s_form.mRePasswordInput.value = repeat;
    }

    [Fact]
    public void SignUp_MakesTheAccountShowsItAndItLogsIn()
    {
        // Twelve-character Chinese names show that the account and nickname checks accept long
        // non-ASCII text.
        const string Name = "张三丰张三丰张三丰张三丰", Nick = "测试昵称测试昵称测试昵称";
        FastRegister form = Form(Name, Nick, "kungfu88", "kungfu88");
        form.gameObject.SendMessage("SubmitRegister");
        // The progress dialog appears as soon as SubmitRegister is sent. It must be closed by the
        // time the success panel shows.
        Assert.True(Host.DialogShows(TextManager.Get("modify_info_prompt4")));
        Host.Frames(() => form.mSuccessPanel.gameObject.activeSelf);
        Assert.False(DialogXlch.Instance.gameObject.activeSelf);
        Assert.Equal(Name, form.mUsernameLabel.text);
        Assert.Equal("kungfu88", form.mPasswordLabel.text);
        Assert.Equal(Name, SelfUserInfo.Username);
        Assert.Equal("kungfu88", SelfUserInfo.Password);
        Assert.Equal(Nick, Host.Server.Accounts[Name].NickName);

        // The credentials saved by sign-up must be enough to log in, and the nickname given at
        // sign-up comes back with the user info.
        HallModule.Singleton.UserLogin(SelfUserInfo.Username, SelfUserInfo.Password);
        Host.Frames(() => Application.loadedLevelName == "RoomChoose");
        Assert.Equal(Nick, HallLogic.m_selfinfo.Nickname);
    }

    [Fact]
    public void RegisterButton_IsEnabledOnlyWhileAllFourFieldsHaveText()
    {
        FastRegister form = Form("player02", "Nick02", "abc123", "abc123");
        // No Update has run yet, so the button is still disabled although all four fields are
        // filled.
        Assert.False(form.mRegisterButton.isEnabled);
        foreach (UIInput input in new[] { form.mAccountInput, form.mNicknameInput, form.mPasswordInput, form.mRePasswordInput })
        {
            // Each round confirms the button is enabled with all fields filled, then empties one
            // field and restores it afterwards.
            form.gameObject.SendMessage("Update");
            Assert.True(form.mRegisterButton.isEnabled);
            string value = input.value;
            input.value = string.Empty;
            form.gameObject.SendMessage("Update");
            Assert.False(form.mRegisterButton.isEnabled);
            input.value = value;
        }
    }

    [Fact]
    public void SignUp_LocalChecksShowTheirTextAndSendNothing()
    {
        // Keys of the error texts. The dialog shows TextManager's text for the key, never the key
        // itself.
        const string A = "register_username_error", N = "register_nickname_error", P = "register_password_error", R = "register_rePassword_error";
        FastRegister form = Form("", "", "", "");
        int skip = Host.Server.Received().Count;
        // Failing cases: the account is empty, has a space, has three letters, has one Chinese
        // character or has a hyphen. The nickname is two letters or has "!". The password has 5 or
        // 17 characters or a hyphen. The repeat does not match. The two-character "玩家" passes as
        // an account and only the nickname fails.
        foreach (string[] c in new[]
        {
            new[] { "", "Nick01", "abc123", "abc123", A },
            new[] { "pla yer", "Nick01", "abc123", "abc123", A },
            new[] { "abc", "Nick01", "abc123", "abc123", A },
            new[] { "玩", "Nick01", "abc123", "abc123", A },
            new[] { "ab-cd", "Nick01", "abc123", "abc123", A },
            new[] { "玩家", "Ni", "abc123", "abc123", N },
            new[] { "player03", "Nick!", "abc123", "abc123", N },
            new[] { "player03", "Nick01", "abc12", "abc12", P },
            new[] { "player03", "Nick01", "abcdefgh123456789", "abcdefgh123456789", P },
            new[] { "player03", "Nick01", "abc-123", "abc-123", P },
            new[] { "player03", "Nick01", "abc123", "abc124", R },
        })
        {
            Fill(c[0], c[1], c[2], c[3]);
            // Closes the previous case's dialog, so the check sees only this submit's dialog.
            DialogXlch.CloseDialog();
            form.gameObject.SendMessage("SubmitRegister");
            Assert.True(Host.DialogShows(TextManager.Get(c[4])), string.Join("|", c));
            Assert.NotEqual(c[4], DialogXlch.Instance.Text);
            // A password error empties both password fields, a repeat error empties only the
            // repeat field, and other errors keep both.
            Assert.Equal(c[4] == P ? string.Empty : c[2], form.mPasswordInput.value);
            Assert.Equal(c[4] == P || c[4] == R ? string.Empty : c[3], form.mRePasswordInput.value);
        }
        Host.Run(100);
        // None of the cases sent a 4/4 packet.
        Assert.Empty(Host.Sent(skip, 4, 4));
    }

    [Fact]
    public void SignUp_TakenAccountShowsTheServersReasonOrTheNetworkText()
    {
        string name = Host.NewName();
        // Registering an existing account name shows the server's reason, keeps the success panel
        // hidden and leaves the stored nickname as it was.
        Host.Server.AddAccount(name, "pw123456", "nick");
        FastRegister form = Form(name, "Nick04", "abc123", "abc123");
        form.gameObject.SendMessage("SubmitRegister");
        Host.Frames(() => Host.DialogShows("该账号已被注册"));
        Assert.False(form.mSuccessPanel.gameObject.activeSelf);
        Assert.Equal("nick", Host.Server.Accounts[name].NickName);

        // Resubmitting while the server is out of reach first shows the progress text, then
        // dialog_prompt3.
        Host.OutOfReach(() =>
        {
            form.gameObject.SendMessage("SubmitRegister");
            Assert.True(Host.DialogShows(TextManager.Get("modify_info_prompt4")));
            Host.Frames(() => Host.DialogShows(TextManager.Get("dialog_prompt3")));
        });
    }

    [Fact]
    public void SignUp_EscapeAndBackLoadStart_EnterGameLoadsConnecting()
    {
        FastRegister form = Form("", "", "", "");
        // Escape is handled, so Press returns true, and Start loads.
        Assert.True(KeyEvent.Press(KeyCode.Escape));
        Assert.Equal("Start", Application.loadedLevelName);

        Application.LoadLevel("Test");
        GlobalData.LastScenes = "Register";
        // Back loads Start and sets LastScenes to Start. EnterGame then loads Connecting and sets
        // LastScenes back to Register.
        form.gameObject.SendMessage("Back");
        Assert.Equal("Start", Application.loadedLevelName);
        Assert.Equal("Start", GlobalData.LastScenes);

        form.gameObject.SendMessage("EnterGame");
        Assert.Equal("Connecting", Application.loadedLevelName);
        Assert.Equal("Register", GlobalData.LastScenes);
    }
}
