// The console start: registers the two levels, loads Home, runs frames in real time and takes a player's taps as
// typed commands, one word a button. What the player sees is printed after each command and whenever it changes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Host
{
    static void Main()
    {
        Boot();
        var typed = new ConcurrentQueue<string>();
        bool ended = false;
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) typed.Enqueue(line.Trim());
            ended = true;
        }) { IsBackground = true }.Start();
        Stopwatch clock = Stopwatch.StartNew();
        string shown = null;
        while (!Application.quit && !(ended && typed.IsEmpty))
        {
            while (typed.TryDequeue(out string command))
            {
                if (!Command(command)) Console.WriteLine("(no " + command + " button on the screen)");
                shown = null;
            }
            Application.RunFrame((float)Math.Min(clock.Elapsed.TotalSeconds, 0.1));
            clock.Restart();
            string screen = Screen();
            if (screen != shown) Console.WriteLine(shown = screen);
            Thread.Sleep(15);
        }
    }

    /// <summary>Registers the levels in build order and loads Home at the end of the next frame.</summary>
    public static void Boot()
    {
        Application.levels = new (string, Action)[] { ("Home", Levels.BuildHome), ("GamePlay", Levels.BuildGamePlay) };
        Application.quit = false;
        Time.timeScale = 1;
        Application.LoadLevel("Home");
    }

    /// <summary>Taps the button of that command while it shows; esc presses the back key.</summary>
    public static bool Command(string command)
    {
        if (command == "esc")
        {
            Input.Press(KeyCode.Escape);
            return true;
        }
        foreach (var (name, button, click) in Levels.buttons)
        {
            if (name == command && Shows(button))
            {
                // A failing tap is written and play goes on, as Unity logs it.
                try
                {
                    click();
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e);
                }
                return true;
            }
        }
        return false;
    }

    static bool Shows(GameObject go)
    {
        return go.activeSelf && (go.transform.parent == null || Shows(go.transform.parent.gameObject));
    }

    /// <summary>
    /// The renderer's stand-in: the level with its visible screens, [buttons], labels and the medal; in GamePlay
    /// the strip, a character a cell (o stone, _ gap, = broken wood, a animal), and under it E the enemy, P the player.
    /// </summary>
    public static string Screen()
    {
        var shown = new List<string> { Application.levels[Application.loadedLevel].name + ":" };
        Show(Levels.ui, shown);
        string screen = string.Join(" ", shown);
        if (Levels.strip == null) return screen;
        var cells = new Dictionary<int, char>();
        foreach (Transform t in Levels.strip.GetComponentsInChildren<Transform>())
        {
            GameObject g = t.gameObject;
            if (g.tag == "Empty") cells[CellOf(g)] = '_';
            if (g.tag == "Score") cells[CellOf(g)] = g.name == "BrokenWood" ? '=' : g.GetComponent<UI2DSpriteAnimation>() != null ? 'a' : 'o';
        }
        var marks = new Dictionary<int, char>();
        if (Levels.enemy.activeSelf) marks[CellOf(Levels.enemy)] = 'E';
        if (Levels.player.activeSelf) marks[CellOf(Levels.player)] = 'P';
        int from = Math.Max(-8, marks.Keys.Append(-1).Min());
        IEnumerable<int> range = Enumerable.Range(from, 8 - from);
        return screen + "\n  " + new string(range.Select(i => cells.GetValueOrDefault(i, ' ')).ToArray())
            + "\n  " + new string(range.Select(i => marks.GetValueOrDefault(i, ' ')).ToArray()).TrimEnd();
    }

    static int CellOf(GameObject go)
    {
        return (int)Math.Round(go.transform.position.x / 120);
    }

    static void Show(GameObject go, List<string> shown)
    {
        foreach (Transform child in go.transform)
        {
            GameObject g = child.gameObject;
            if (!g.activeSelf) continue;
            var (command, button, _) = Levels.buttons.Find(b => b.button == g);
            UILabel label = g.GetComponent<UILabel>();
            UISprite sprite = g.GetComponent<UISprite>();
            shown.Add(button != null ? "[" + command + "]" : label != null ? g.name + "=" + label.text : sprite != null ? g.name + "=" + sprite.spriteName : g.name);
            Show(g, shown);
        }
    }
}
