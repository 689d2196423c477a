// The start: the host's part of the game. It starts the game server stand-in on 127.0.0.1,
// points the game at it (unless CASTLE_SERVER_URL names another server), loads the start scene
// and hands the console to the player loop.
// Settings: CASTLE_SERVER_PORT (default 8360), CASTLE_NOTICES (default notices.json beside the
// program); the stand-ins' own settings are listed in the README.
using System;
using System.IO;
using GameServerStandIn;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        string port = Environment.GetEnvironmentVariable("CASTLE_SERVER_PORT");
        string notices = Environment.GetEnvironmentVariable("CASTLE_NOTICES");
        GameServer server = GameServer.Start(string.IsNullOrEmpty(port) ? 8360 : int.Parse(port),
            string.IsNullOrEmpty(notices) ? Path.Combine(AppContext.BaseDirectory, "notices.json") : notices);
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("CASTLE_SERVER_URL")))
        {
            testHttp.serverUrl = server.Url;
        }
        PlayerLoop.Boot("start");
        PlayerLoop.RunConsole(Console.In, Console.Out, () =>
        {
            ControlUITV top = UIControl.NowShowControlUITV;
            return top == null || top.nowBtn == null ? null : top.nowBtn.gameObject;
        });
        server.Stop();
    }
}
