using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Eldeto.Common;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The engine's part for the tests: one server stand-in on GameMain's default address and one GameMain
/// for the whole run (its Awake registers the router once), and frames on demand.
/// </summary>
static class Host
{
    public static readonly GameServer Server = new GameServer("127.0.0.1", 9100);
    public static readonly GameObject Main = MakeMain();
    private static int s_names;

    // Makes the server and GameMain on Host's first use, before a test can move the address.
    static Host()
    {
    }

    private static GameObject MakeMain()
    {
        var main = new GameObject("GameMain");
        main.AddComponent<GameMain>();
        return main;
    }

    /// <summary>Runs frames until done() holds; fails after 3 s.</summary>
    public static void Frames(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.ElapsedMilliseconds < 3000)
        {
            Main.SendMessage("Update");
            Thread.Sleep(2);
        }
        Assert.True(done(), "timed out waiting");
    }

    /// <summary>Runs frames for ms milliseconds.</summary>
    public static void Run(int ms)
    {
        var clock = Stopwatch.StartNew();
        while (clock.ElapsedMilliseconds < ms)
        {
            Main.SendMessage("Update");
            Thread.Sleep(2);
        }
    }

    /// <summary>Closed connection, nothing queued or shown, no screen handler, scene "Test".</summary>
    public static void Reset()
    {
        HallModule.Singleton.Disconnect();
        MsgCmdManager.Singleton.Stop();
        CommModule.ClearMsgQueue();
        CommModule.Singleton.RegUiMsgHandler(null);
        DialogXlch.CloseDialog();
        HintBox.Hide();
        Application.LoadLevel("Test");
    }

    /// <summary>Runs run with the hall and register servers out of reach, as with the server stopped.</summary>
    public static void OutOfReach(Action run)
    {
        TIpPort hall = Pub.CurrentIpPort;
        Pub.SetCurrentIpPort(TIpPort.Create("127.0.0.1:9"));
        Pub.REGISTER_SERVER_PORT = 9;
        try
        {
            run();
        }
        finally
        {
            Pub.SetCurrentIpPort(hall);
            Pub.REGISTER_SERVER_PORT = hall.Port;
        }
    }

    public static string NewName()
    {
        return "user" + Interlocked.Increment(ref s_names) + "_" + Environment.ProcessId % 1000;
    }

    /// <summary>Makes an account, logs it in through the hall module and waits for the room list.</summary>
    public static GameServer.Account Login()
    {
        Reset();
        GameServer.Account account = Server.AddAccount(NewName(), "pw123456", "nick");
        HallModule.Singleton.UserLogin(account.Name, "pw123456");
        Frames(() => Application.loadedLevelName == "RoomChoose");
        return account;
    }

    /// <summary>Every message the screens see from now on.</summary>
    public static List<MsgItem> Capture()
    {
        var items = new List<MsgItem>();
        CommModule.Singleton.RegUiMsgHandler(item => { items.Add(item); return false; });
        return items;
    }

    /// <summary>The frames with these ids the server received after the first skip ones.</summary>
    public static List<GameServer.Frame> Sent(int skip, byte idMain, byte idSub)
    {
        List<GameServer.Frame> frames = Server.Received();
        return frames.GetRange(skip, frames.Count - skip).FindAll(f => f.IdMain == idMain && f.IdSub == idSub);
    }

    public static bool DialogShows(string text)
    {
        return DialogXlch.Instance != null && DialogXlch.Instance.gameObject.activeSelf && DialogXlch.Instance.Text == text;
    }
}
