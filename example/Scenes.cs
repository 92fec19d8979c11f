// The host's part, as Unity plays it: builds the MainMenu and World1..World6 scenes (engine scenes are
// not files here, so they are built in code, plainly), runs the frames and loads the level the game asks for.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Assets.Scripts.Car;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Utility;

public static class Scenes
{
    public const float Step = 0.05f;
    public static string Level;

    public static void Load(string level)
    {
        Host.Clear();
        Level = level;
        if (level == "MainMenu") { MainMenu(); } else { World(int.Parse(level.Substring("World".Length))); }
        Frame();
    }

    // One frame; the level asked for in it is loaded at its end.
    public static void Frame(float step = Step)
    {
        Host.Frame(step);
        if (Host.LevelAsked != null) { Load(Host.LevelAsked); }
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < Math.Round(seconds / Step); i++) { Frame(); }
    }

    // Lets the server's answers come in, then runs the frame in which the scripts read them.
    public static void Settle()
    {
        if (!Host.Busy) { return; }
        while (Host.Busy) { Thread.Sleep(10); }
        Frame();
    }

    private static IEnumerable<GameObject> Shown(GameObject o) => o.activeSelf
        ? new[] { o }.Concat(o.transform.Cast<Transform>().SelectMany(t => Shown(t.gameObject))) : new GameObject[0];

    /// <summary>Every active object of the scene, each before its children.</summary>
    public static IEnumerable<GameObject> Shown() => Host.Roots.SelectMany(Shown).ToList();

    private static string PathOf(Transform t) => (t.parent ? PathOf(t.parent) : "") + "/" + t.name;

    /// <summary>The first shown component of the object whose path ends with the given one, as "carJeep/bBuy".</summary>
    public static T Find<T>(string path) => Shown().Where(o => PathOf(o.transform).EndsWith("/" + path))
        .Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

    public static void Click(string path)
    {
        Button button = Find<Button>(path);
        if (button == null || !button.interactable) { Console.WriteLine("(no button " + path + " to press)"); }
        else { button.onClick.Invoke(); }
    }

    private static void MainMenu()
    {
        var canvas = new GameObject("Canvas");
        var content = new GameObject("Content");
        content.transform.SetParent(canvas.transform, false);
        MainMenuControl menu = new GameObject("MainMenu").AddComponent<MainMenuControl>();
        menu.Content = content.transform;
        foreach (string call in new[] { "PlayGame", "HelpGame", "AboutGame", "ScoreGame", "MoreGames", "goY8", "QuitGame", "FullScreen" })
        {
            var button = new GameObject(call == "FullScreen" ? "bFullScreen" : call);
            button.transform.SetParent(call == "FullScreen" ? content.transform : canvas.transform, false);
            button.AddComponent<Button>().onClick.AddListener(() => typeof(MainMenuControl).GetMethod(call).Invoke(menu, null));
        }
    }

    private static void World(int track)
    {
        var pathObject = new GameObject("PathP");
        WaypointCircuit path = pathObject.AddComponent<WaypointCircuit>();
        var place = new LocationSet(track);
        // A placeholder loop through the start: a circle of the cars' turning circle, turning right from the heading.
        Vector3 start = place.carSet.CarPosition;
        Quaternion heading = Quaternion.Euler(place.carSet.CarRotation);
        float radius = ((GameObject)Resources.Load("Cars/Raider")).GetComponent<CarController>().turnRadius;
        for (int i = 0; i < 24; i++)
        {
            float angle = 2 * Mathf.PI * i / 24;
            var point = new GameObject("Point" + i);
            point.transform.SetParent(pathObject.transform, false);
            point.transform.position = start + heading * new Vector3(radius * (1 - MathF.Cos(angle)), 0, radius * MathF.Sin(angle));
        }
        SceneControl control = new GameObject("SceneControl").AddComponent<SceneControl>();
        control.currentLocation = track;
        control.lapCount = place.laps;
        control.playerCarPosition = start;
        control.playerCarRotation = place.carSet.CarRotation;
        control.miniMap = new GameObject(place.miniMap);
        control.startSignal = new GameObject("StartSignal");
        // The AI cars line up on the path behind the player.
        control.aiCars = new[] { "Jeep", "Buggy", "Raider" }.Select((car, i) => (GameObject)UnityEngine.Object.Instantiate(
            Resources.Load("Cars/" + car), path.GetRoutePosition(-8 * (i + 1)), Quaternion.LookRotation(path.GetRouteDirection(-8 * (i + 1))))).ToArray();
        AudioSource music = new GameObject("MusicGround").AddComponent<AudioSource>();
        music.clip = (AudioClip)Resources.Load("Music/" + place.music);
        music.loop = true;
        music.Play();
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<CamControl>();
    }
}
