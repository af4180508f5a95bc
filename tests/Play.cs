/*
 * Drives the game for tests: it boots a fresh scene, runs the simulated engine in frames of 1/30
 * second, presses Escape, clicks named buttons, and plays rounds by waiting for the blink sequence
 * to end and tapping it back. It also starts a GameServer on a free loopback port and points
 * HTTP_PROXY at that port, so requests to the game's host name reach the local server.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Facebook;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.UI;

static class Play
{
    public static readonly string proxy;

    static Play()
    {
        // Port 0 lets the OS pick a free port; the listener is stopped at once so the server can
        // bind it later.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        proxy = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Environment.SetEnvironmentVariable("HTTP_PROXY", proxy);
    }

    public static WebApplication Server(params string[] requests)
    {
        WebApplication server = GameServer.Build(new[] { "--urls", proxy, "--Logging:LogLevel:Default=Warning" });
        server.StartAsync().Wait();
        using var client = new HttpClient();
        foreach (string request in requests)
            client.GetStringAsync("http://game-server.example" + request).Wait();
        return server;
    }

    public static void Until(Func<bool> done)
    {
        // Polls up to 1000 times, sleeping 10 ms before each frame so server replies can arrive;
        // on timeout it returns silently and the test's next assertion fails.
        for (int x = 0; x < 1000 && !done(); x++)
        {
            Thread.Sleep(10);
            Engine.RunFrame(1 / 30f);
        }
    }

    public static GameObject Start()
    {
        Engine.Reset();
        FB.Logout();
        return Player.Load();
    }

    public static void Frames(float seconds)
    {
        for (int x = 0; x < seconds * 30; x++)
            Engine.RunFrame(1 / 30f);
    }

    public static GUIManager Menu()
    {
        GUIManager gui = Start().GetComponent<GUIManager>();
        Frames(6.5f);
        return gui;
    }

    public static GameController NewGame(GUIManager gui)
    {
        Player.Click("play");
        Frames(0.1f);
        return gui.gamePanel.GetComponent<GameController>();
    }

    public static void Back()
    {
        Engine.PressKey(KeyCode.Escape);
        Engine.RunFrame(1 / 30f);
        Engine.PressKey(KeyCode.Escape);
        Frames(0.1f);
    }

    public static int[] Blinked(GameController game)
    {
        Button first = game.fruitGrid.transform.GetChild(0).GetComponent<Button>();
        // Waits up to 900 frames (30 seconds) until the first fruit is tappable again, which marks
        // the end of the blink.
        for (int x = 0; x < 900 && !first.interactable; x++)
            Engine.RunFrame(1 / 30f);
        return game.blinkIndex;
    }

    public static void Tap(int fruit)
    {
        Player.Click("fruit" + fruit);
        Frames(0.1f);
    }

    public static void Round(GameController game, bool miss)
    {
        int[] sequence = Blinked(game);
        for (int x = 0; x < sequence.Length; x++)
            Tap(miss && x == sequence.Length - 1 ? (sequence[x] + 1) % 6 : sequence[x]);
    }
}
