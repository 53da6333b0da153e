// The console side of the game: boots the engine stand-in with both scene builders and runs one
// player command at a time. Program.cs and the tests drive exactly this code.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    /// <summary>An on-screen control: its object, its AnimatedButton if it has one, and the
    /// handler a Unity scene would wire to it.</summary>
    public sealed class Control
    {
        public GameObject Object;
        public AnimatedButton Button;
        public Action Press;

        public bool CanPress => Object != null && Object.activeInHierarchy && (Button == null || Button.enabled) && !Modals.Exists(Covers);

        // A shown window takes every touch outside itself, as its full-screen backdrop does in Unity.
        bool Covers(GameObject modal)
        {
            if (modal == null || !modal.activeInHierarchy)
                return false;
            for (Transform t = Object.transform; t != null; t = t.parent)
                if (t == modal.transform)
                    return false;
            return true;
        }
    }

    public const string Stick = "WASDJoystick";

    /// <summary>The loaded scene's controls by name; each scene builder refills it.</summary>
    public static readonly Dictionary<string, Control> Controls = new Dictionary<string, Control>();

    /// <summary>The loaded scene's windows and covers; while one is shown, only controls inside it
    /// can be pressed.</summary>
    public static readonly List<GameObject> Modals = new List<GameObject>();

    static bool _QuitCommand;

    /// <summary>True after `quit` or Application.Quit().</summary>
    public static bool Stopped => _QuitCommand || EngineLoop.QuitRequested;

    public static void Boot()
    {
        EngineLoop.Reset();
        // A static of the game scripts; a fresh player starts with 0, so a second boot must too.
        DataManager._SceneNum = 0;
        UltimateJoystick.Release(Stick);
        _QuitCommand = false;
        Controls.Clear();
        Modals.Clear();
        EngineLoop.RegisterScene(0, TitleScene.Build);
        EngineLoop.RegisterScene(1, GameScene.Build);
        SceneManager.LoadScene(0);
        EngineLoop.Step();
    }

    /// <summary>Runs one command line and returns everything it printed, the game's logs included.</summary>
    public static string Execute(string line)
    {
        TextWriter saved = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Run((line ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
        }
        finally
        {
            Console.SetOut(saved);
        }
        return output.ToString();
    }

    static void Run(string[] words)
    {
        if (words.Length == 0 || words[0].StartsWith("#"))
            return;

        string command = words[0].ToLowerInvariant();
        if (command == "tap" && words.Length == 2)
            Tap(words[1]);
        else if (command == "key" && words.Length == 2 && Enum.TryParse(words[1], true, out KeyCode key))
        {
            Input.TapKey(key);
            EngineLoop.Step();
        }
        else if (command == "stick" && words.Length == 2 && words[1] == "off")
            UltimateJoystick.Release(Stick);
        else if (command == "stick" && words.Length == 3 && Number(words[1], out float x) && Number(words[2], out float y))
            UltimateJoystick.Hold(Stick, x, y);
        else if (command == "wait" && words.Length == 2 && Number(words[1], out float seconds))
            EngineLoop.Run(seconds);
        else if (command == "screen")
            Screen();
        else if (command == "quit")
            _QuitCommand = true;
        else
            Help();
    }

    static void Tap(string name)
    {
        if (!Controls.TryGetValue(name, out Control control))
        {
            Console.WriteLine("there is no control named " + name + " here");
            Help();
            return;
        }
        if (!control.CanPress)
        {
            Console.WriteLine(name + " can't be pressed now");
            return;
        }
        try
        {
            control.Press();
        }
        catch (Exception e)
        {
            // As Unity's event system does, a failing handler is logged and the frame goes on.
            Debug.LogException(e);
        }
        EngineLoop.Step();
    }

    /// <summary>Every active Text as "name: text", with its colour as #RRGGBBAA when it is not
    /// opaque white, then the bars the scripts scale as "name: NN%" of their full width.</summary>
    static void Screen()
    {
        foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            if (text.gameObject.activeInHierarchy)
            {
                Color c = text.color;
                string colour = c.r == 1f && c.g == 1f && c.b == 1f && c.a == 1f ? string.Empty : " #" + Hex(c.r) + Hex(c.g) + Hex(c.b) + Hex(c.a);
                Console.WriteLine(text.gameObject.name + ": " + (text.text ?? string.Empty).Replace("\n", " ") + colour);
            }
        }
        var bars = new List<GameObject>();
        foreach (TheController controller in UnityEngine.Object.FindObjectsOfType<TheController>())
            bars.AddRange(new[] { controller._HPBar, controller._MPBar });
        foreach (UIUnitPlayerInfo info in UnityEngine.Object.FindObjectsOfType<UIUnitPlayerInfo>())
            bars.Add(info._HPBar);
        foreach (GameObject bar in bars)
        {
            if (bar != null && bar.activeInHierarchy)
                Console.WriteLine(bar.name + ": " + Math.Round(bar.transform.localScale.x * 100f) + "%");
        }
    }

    static string Hex(float channel)
    {
        return ((int)Math.Round(Mathf.Clamp01(channel) * 255f)).ToString("X2");
    }

    static void Help()
    {
        Console.WriteLine("commands: tap NAME | key NAME | stick X Y | stick off | wait SECONDS | screen | quit");
        Console.WriteLine("controls now: " + string.Join(" ", Controls.Where(c => c.Value.CanPress).Select(c => c.Key)));
    }

    static bool Number(string word, out float value)
    {
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }
}
