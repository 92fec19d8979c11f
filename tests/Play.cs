using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the player anew and plays through the example's scenes.
public abstract class Play : IDisposable
{
    private HighScoreServer server;

    protected Play()
    {
        Host.Reset();
    }

    public void Dispose() => server?.Stop();

    protected static string Text(string path) => Scenes.Find<Text>(path).text;
    protected static bool Shown(string path) => Scenes.Find<Component>(path) != null;
    protected static GameObject Player => Scenes.Shown().First(o => o.tag == "Player");
    protected static GameObject[] AiCars => Control.aiCars;
    protected static SceneControl Control => GameObject.Find("SceneControl").GetComponent<SceneControl>();
    protected static CarInterAction Car(GameObject car) => car.GetComponent<CarInterAction>();

    protected static void Click(string path)
    {
        Scenes.Click(path);
        Scenes.Frame();
        Scenes.Settle();
    }

    // A race on the given track with the player in Raider, run to the start of the race.
    protected static void Race(int track)
    {
        PlayerPrefs.SetString("currentCar", "Raider");
        Scenes.Load("World" + track);
        Scenes.Wait(3.5f);
    }

    // The high-score stand-in on a free port of this machine; the proxy setting points the game's requests at it.
    protected int StartServer()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = new HighScoreServer(port);
        server.Start();
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
        return port;
    }

    protected static string Post(int port, string form) =>
        new HttpClient().PostAsync("http://127.0.0.1:" + port + "/", new StringContent(form, System.Text.Encoding.ASCII, "application/x-www-form-urlencoded"))
            .Result.Content.ReadAsStringAsync().Result;
}
