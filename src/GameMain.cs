using Eldeto.Common;
using JYFramework.Helper;
using UnityEngine;

/// <summary>
/// The start: the first object the host makes. Awake sets up the lobby router and where the client
/// connects; each frame pumps the client (received messages, queued sends, timers).
/// </summary>
public class GameMain : MonoBehaviour
{
    /// <summary>The hall and register server, an "ip:port" list of which the first is used.</summary>
    public string ServerAddress = "127.0.0.1:9100";
    public ushort GameId = 1;

    void Awake()
    {
        GlobalController.Init();
        TIpPort server = TIpPort.Create(ServerAddress);
        Pub.SetCurrentIpPort(server);
        Pub.REGISTER_SERVER_IP = server.Ip;
        Pub.REGISTER_SERVER_PORT = server.Port;
        HallModule.Singleton.GameId = GameId;
    }

    void Update()
    {
        CommModule.Pump();
        HelperTimer.Update();
    }
}
