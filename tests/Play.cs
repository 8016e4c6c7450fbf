using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Loads the example's scenes through the engine stand-in and drives them with frames and input.
// The leaderboard stand-in runs on a free port and is reached through http_proxy, as in a run.
static class Play
{
    public static readonly int Port;

    static Play()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string server = AppContext.BaseDirectory.Replace("/tests/bin/", "/stubs/ScoreServer/bin/") + "ScoreServer.dll";
        Process process = Process.Start(new ProcessStartInfo("dotnet", $"{server} {Port}") { RedirectStandardOutput = true });
        process.StandardOutput.ReadLine();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => process.Kill();
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Port);
        Scenes.Register();
    }

    // A fresh program with a fixed random layout; the tutorial is skipped unless asked for.
    public static void Scene(string name, bool tutoSeen = true)
    {
        Engine.Reset();
        Random.InitState(7);
        if (tutoSeen)
            PlayerPrefs.SetInt("tuto", 1);
        Engine.LoadScene(name);
        Engine.Step();
    }

    public static Player Player => Object.FindObjectOfType<Player>();
    public static BoardManager Board => GameManager.instance.GetComponent<BoardManager>();
    public static Hud Hud => GameObject.Find("Hud").GetComponent<Hud>();

    public static T Spawn<T>(GameObject prefab, float x, float y) where T : class
        => Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity).GetComponent<T>();

    public static GameObject Tile(float x, float y)
        => GameObject.FindGameObjectsWithTag("Ground").FirstOrDefault(g => g.transform.position.x == x && g.transform.position.y == y);

    public static int Count(string tag, string name) => GameObject.FindGameObjectsWithTag(tag).Count(g => g.name.StartsWith(name));

    // Fifty enemy markers: AddUnits adds no enemy (and no coin) while they stand.
    public static void HoldEnemies()
    {
        for (int i = 0; i < 50; i++)
            new GameObject("Marker") { tag = "Enemy" };
    }
}
