// Plays Unity's and the phone platform's part: starts the server stand-in, makes the start object and
// each screen's object with its components, calls them as the engine would, runs frames until the
// screen reacts, and prints what each screen shows.
using System;
using System.Diagnostics;
using System.Threading;
using Eldeto.Common;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// The GameMain object that the frame loop drives; it must be set in Main before Frames is
    /// first called.
    /// </summary>
    private static GameObject s_main;

    /// <summary>Runs frames (about 60 a second) until done() holds or 5 s pass.</summary>
    private static void Frames(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        // done() is checked before every frame, so a condition that already holds runs no frame;
        // on timeout the method returns quietly and the printed state shows whatever the screen
        // reached.
        while (!done() && clock.ElapsedMilliseconds < 5000)
        {
            // Only GameMain gets Update each frame; any other object gets Update only where Main
            // sends it by hand.
            s_main.SendMessage("Update");
            // A 16 ms sleep gives roughly 60 frames a second, so the 5 s limit allows about 300
            // frames, fewer if Update takes time.
            Thread.Sleep(16);
        }
    }

    private static T Widget<T>(string name) where T : MonoBehaviour
    {
        // Each widget is a separate new GameObject; only the screen's field refers to it.
        return new GameObject(name).AddComponent<T>();
    }

    private static string DialogText()
    {
        // Shows "(none)" both when no dialog exists and when it is hidden.
        return DialogXlch.Instance != null && DialogXlch.Instance.gameObject.activeSelf ? DialogXlch.Instance.Text : "(none)";
    }

    public static void Main()
    {
        var server = new GameServer("127.0.0.1", 9100);
        s_main = new GameObject("GameMain");
        s_main.AddComponent<GameMain>();
        Console.WriteLine("server stand-in on 127.0.0.1:" + server.Port);

        // The quick sign-up form.
        var register = new GameObject("FastRegister").AddComponent<FastRegister>();
        register.mAccountInput = Widget<UIInput>("Account");
        register.mNicknameInput = Widget<UIInput>("Nickname");
        register.mPasswordInput = Widget<UIInput>("Password");
        register.mRePasswordInput = Widget<UIInput>("RePassword");
        register.mPasswordLabel = Widget<UILabel>("PasswordLabel");
        register.mUsernameLabel = Widget<UILabel>("UsernameLabel");
        register.mRegisterButton = Widget<UIButton>("RegisterButton");
        register.mSuccessPanel = Widget<UIPanel>("SuccessPanel");
        // The panel starts hidden, so its becoming active is the sign of success that the frame
        // loop waits for.
        register.mSuccessPanel.gameObject.SetActive(false);
        // Start is sent by hand, after every widget field is assigned, so Start sees them all.
        register.gameObject.SendMessage("Start");

        register.mAccountInput.value = "player01";
        register.mNicknameInput.value = "Nick01";
        register.mPasswordInput.value = "abc";
        register.mRePasswordInput.value = "abc";
        // Update is sent before submitting so the screen reads the new input values first.
        register.gameObject.SendMessage("Update");
        register.gameObject.SendMessage("SubmitRegister");
        Console.WriteLine("[sign-up, password 'abc'] dialog: " + DialogText());
        // Closes the dialog before the second attempt; this throws if the first attempt opened no
        // dialog.
        DialogXlch.Instance.ClickOK();

        register.mPasswordInput.value = "abc123";
        register.mRePasswordInput.value = "abc123";
        register.gameObject.SendMessage("Update");
        Console.WriteLine("[sign-up] register button enabled: " + register.mRegisterButton.isEnabled);
        register.gameObject.SendMessage("SubmitRegister");
        // Waits for the server's answer to show the success panel.
        Frames(() => register.mSuccessPanel.gameObject.activeSelf);
        Console.WriteLine("[sign-up] success panel: " + register.mSuccessPanel.gameObject.activeSelf
            + ", account: " + register.mUsernameLabel.text + ", password: " + register.mPasswordLabel.text);

        // The new account logs in; the lobby router opens the room list.
        HallModule.Singleton.UserLogin(SelfUserInfo.Username, SelfUserInfo.Password);
        // Waits until the login leads to the room list scene.
        Frames(() => Application.loadedLevelName == "RoomChoose");
        Console.WriteLine("[login] scene: " + Application.loadedLevelName + ", user id: " + HallLogic.m_selfinfo.dwUserID
            + ", nickname: " + HallLogic.m_selfinfo.Nickname);
        foreach (ServerRoom room in HallLogic.DictNormalRoom.Values)
        {
            Console.WriteLine("  room " + room.server_id + " " + room.name + " users " + room.users + (room.roomType == EM_ROOM_TYPE.BOX ? " (box " + room.boxSn + ")" : ""));
        }
        // Closes the lobby connection before the third-party login starts.
        HallModule.Singleton.Disconnect();

        // The third-party login screen, signed in through the platform as QQ.
        Application.LoadLevel("Logining");
        // The platform name and token are set before the screen's Start, which runs the login.
        GlobalData.PlatformName = "QQ";
        PlatformHelper.LoginToken = "qq-open-id-7f3a";
        var logining = new GameObject("Logining").AddComponent<ClickOtherLoginBtn>();
        logining.loadingPic = Widget<UISprite>("LoadingPic");
        logining.gameObject.SendMessage("Start");
        // The name prefix distinguishes this login from the earlier account's, which also reached
        // RoomChoose.
        Frames(() => Application.loadedLevelName == "RoomChoose" && SelfUserInfo.Username.StartsWith("3rd_"));
        Console.WriteLine("[third-party login] scene: " + Application.loadedLevelName + ", login name: " + GlobalData.CurrentUser.LoginName
            + ", bound platform: " + GlobalData.HasBindOtherAccount + ", saved user: " + PlayerPrefs.GetString("Username", ""));

        server.Stop();
    }
}
