// The program's start: loads the MainMenu scene and takes a player's typed commands from standard input,
// printing the screen after each. Commands: click NAME (a button, or PARENT/NAME), type NAME TEXT,
// press KEY (a character key such as r, c, f), hold KEY and release KEY (up, down, left, right, space),
// wait SECONDS (of game time). Blank lines and lines starting with # are passed over.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    private static readonly Dictionary<string, KeyCode> keys = new Dictionary<string, KeyCode>
    {
        ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow,
        ["right"] = KeyCode.RightArrow, ["space"] = KeyCode.Space
    };

    public static void Main()
    {
        Scenes.Load("MainMenu");
        PrintScreen();
        string line;
        while (!Host.QuitAsked && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', 3);
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "click": Scenes.Click(words[1]); Scenes.Frame(); break;
                case "type": InputField typed = Scenes.Find<InputField>(words[1]); typed.text = words.Length > 2 ? words[2] : ""; typed.isFocused = true; break;
                case "press": Host.Press(words[1][0]); Scenes.Frame(); break;
                case "hold": case "release": Host.Hold(keys[words[1]], words[0] == "hold"); break;
                case "wait": Scenes.Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); break;
                default: continue;
            }
            Scenes.Settle();
            PrintScreen();
        }
    }

    private static void PrintScreen()
    {
        Console.WriteLine("== " + Scenes.Level + (Screen.fullScreen ? " (full screen)" : "") + (Time.timeScale == 0 ? " (paused)" : "") + " ==");
        foreach (GameObject o in Scenes.Shown())
        {
            Text text = o.GetComponent<Text>();
            InputField field = o.GetComponent<InputField>();
            Button button = o.GetComponent<Button>();
            if (text != null) { Console.WriteLine("  " + o.name + ": " + text.text.TrimEnd().Replace("\n", "\n    ")); }
            if (field != null) { Console.WriteLine("  " + o.name + ": [" + field.text + "]"); }
            if (button != null) { Console.WriteLine("  [" + o.name + "]" + (button.interactable ? "" : " (locked)")); }
        }
        if (Host.QuitAsked) { Console.WriteLine("Quit asked."); }
    }
}
