// The host's part of the Unity player: runs the frames in real time, takes typed commands as taps and keys, prints the screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Root that Load builds; Click and look walk down from it, so Load must run before any
    /// command.
    /// </summary>
    static GameObject screen;

    static void Main()
    {
        // Each Animator.Play prints the animator's parent, which for the scene's glows is their
        // fruit tile, e.g. blink fruit3.
        Animator.played += glow => Console.WriteLine("blink " + glow.transform.parent.gameObject.name);
        Load();
        var commands = new BlockingCollection<string>();
        // Read on a background thread so ReadLine never stalls the frames; end of input completes
        // the collection that the loop condition watches.
        new Thread(() =>
        {
            for (string line; (line = Console.ReadLine()) != null;)
                commands.Add(line.Trim());
            commands.CompleteAdding();
        }) { IsBackground = true }.Start();
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0, waitUntil = 0;
        // Runs until quit, or until input has ended, all commands are taken and the last wait has
        // passed, e.g. a final wait 2 adds two seconds of frames.
        while (!Engine.hasQuit && (last < waitUntil || !commands.IsCompleted))
        {
            Thread.Sleep(33);
            double now = clock.Elapsed.TotalSeconds;
            Engine.RunFrame((float)(now - last));
            last = now;
            // One command per frame at most, and none while a wait is pending, so commands run in
            // order with their delays.
            if (now >= waitUntil && commands.TryTake(out string command))
            {
                // Only the first space splits: "click play" gives click and play, and a line with
                // no space gets an empty argument.
                string[] words = command.Split(' ', 2);
                waitUntil = now + Run(words[0], words.Length > 1 ? words[1] : "");
            }
        }
        if (Engine.hasQuit)
            Console.WriteLine("quit");
    }

    public static GameObject Load()
    {
        screen = Scene.Build();
        return screen;
    }

    static double Run(string command, string argument)
    {
        switch (command)
        {
            case "click":
                Click(argument);
                return 0;
            case "back":
                Engine.PressKey(KeyCode.Escape);
                // Holds the next command back for about three frames, enough for the key to read
                // as held and then as released.
                return 0.1;
            case "background":
                Engine.SendToBackground();
                return 0;
            case "wait":
                // Uses a dot as decimal separator in any locale; text that does not parse throws
                // and ends Main.
                return double.Parse(argument, CultureInfo.InvariantCulture);
            case "look":
                Look(screen, 0);
                return 0;
            default:
                Console.WriteLine("commands: click NAME, back, background, wait S, look");
                return 0;
        }
    }

    /// <summary>
    /// Taps the first active object, depth first, with this name and an enabled, interactable
    /// Button, else prints a message.
    /// </summary>
    public static void Click(string name)
    {
        Button button = Active(screen).Where(found => found.name == name).Select(found => found.GetComponent<Button>())
            .FirstOrDefault(found => found != null && found.enabled && found.interactable);
        if (button == null)
            Console.WriteLine("no button " + name + " to tap");
        else
            button.Press();
    }

    /// <summary>
    /// Depth first, parent before children, and nothing below an object whose own active flag is
    /// off.
    /// </summary>
    static IEnumerable<GameObject> Active(GameObject gameObject) =>
        gameObject.activeSelf
            ? Enumerable.Range(0, gameObject.transform.childCount).SelectMany(x => Active(gameObject.transform.GetChild(x).gameObject)).Prepend(gameObject)
            : Enumerable.Empty<GameObject>();

    static void Look(GameObject gameObject, int depth)
    {
        if (!gameObject.activeSelf)
            return;
        var line = new List<string> { new string(' ', depth * 2) + gameObject.name };
        // Newlines print as \n to keep one line per object.
        if (gameObject.GetComponent<Text>() is Text text && text.text != "")
            line.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
        if (gameObject.GetComponent<Image>() is Image image && image.enabled)
            line.Add(image.sprite == null ? "(shown)" : "(" + image.sprite.name + ")");
        if (gameObject.GetComponent<Toggle>() is Toggle toggle)
            line.Add(toggle.isOn ? "[on]" : "[off]");
        if (gameObject.GetComponent<Button>() is Button button)
            line.Add(button.interactable ? "<button>" : "<button, disabled>");
        // Shown only when the rounded x scale is not 1, e.g. the juice splash, which starts at 0.
        double scale = Math.Round(gameObject.transform.localScale.x, 2);
        if (scale != 1)
            line.Add("scale " + scale.ToString(CultureInfo.InvariantCulture));
        if (gameObject.GetComponent<GridLayoutGroup>() is GridLayoutGroup grid)
            line.Add("cells " + grid.cellSize.x + "x" + grid.cellSize.y);
        Console.WriteLine(string.Join(" ", line));
        for (int x = 0; x < gameObject.transform.childCount; x++)
            Look(gameObject.transform.GetChild(x).gameObject, depth + 1);
    }
}
