// The player: starts the game at its boot scene and runs frames at 40 a second, reading commands from standard input,
// one a line: frames N, tap X Y, swipe left|right|up|down, key NAME, screen, objects, quit.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Each frame advances game time by 0.025 seconds, and Run pads it to 25 ms of wall-clock time.
    /// </summary>
    private const float FrameTime = 1f / 40f;
    private const string Usage = "commands: frames N, tap X Y, swipe left|right|up|down, key NAME, screen, objects, quit";

    public static void Main()
    {
        Scenes.Register();
        Host.LoadLevel(0);
        // One frame runs before the first command is read.
        Run(1);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Splitting drops empty entries, so repeated spaces are ignored and a blank line
            // yields no words and is skipped without an echo.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // The trimmed command is echoed so each block of output shows which command it
            // answers.
            Console.WriteLine("> " + line.Trim());
            try
            {
                switch (words[0])
                {
                    // A count of zero or less runs no frames.
                    case "frames": Run(int.Parse(words[1])); break;
                    // Coordinates are parsed with the invariant culture, so "12.5" reads the same
                    // under any locale.
                    case "tap": Host.Tap(Number(words[1]), Number(words[2])); RunInput(); break;
                    case "swipe": Host.Swipe(words[1]); RunInput(); break;
                    // Key names are matched ignoring case: "space" and "Space" both give
                    // KeyCode.Space.
                    case "key": Host.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); RunInput(); break;
                    case "screen": PrintScreen(); break;
                    case "objects": PrintObjects(); break;
                    case "quit": return;
                    default: Console.WriteLine(Usage); break;
                }
            }
            // A missing or malformed argument, or an unknown key name
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is OverflowException || e is ArgumentException)
            {
                Console.WriteLine("bad command: " + e.Message + " (" + Usage + ")");
            }
        }
    }

    private static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    // Frames paced in real time, as the resume countdown reads the clock
    private static void Run(int count)
    {
        for (int i = 0; i < count; i++)
        {
            var watch = Stopwatch.StartNew();
            Host.Frame(FrameTime);
            // The sleep tops the frame up to 25 ms: a frame that took 10 ms sleeps 15 ms. A frame
            // that overran gets no sleep, and the lost time is not made up.
            int rest = (int)(FrameTime * 1000 - watch.ElapsedMilliseconds);
            if (rest > 0) Thread.Sleep(rest);
        }
    }

    /// <summary>
    /// Steps frames while Host reports queued input, then runs one more frame after the last event.
    /// </summary>
    private static void RunInput()
    {
        while (Host.PendingInput > 0) Run(1);
        Run(1);
    }

    private static void PrintScreen()
    {
        Console.WriteLine("level: " + Application.loadedLevelName);
        foreach (Host.GuiEntry entry in Host.Gui) Console.WriteLine("gui: " + entry);
        foreach (GUIText text in Host.VisibleTexts) Console.WriteLine("text: " + text.name + " \"" + text.text + "\"");
        foreach (GUITexture texture in Host.VisibleTextures)
        {
            Rect r = texture.GetScreenRect();
            // The printed y is measured down from the top of the screen. On an 800-pixel-high
            // screen, a rect from y 700 to 760 prints at y 40.
            Console.WriteLine("texture: " + texture.name + " [" + texture.texture.name + "] " + new Rect(r.x, Screen.height - r.yMax, r.width, r.height));
        }
        foreach (string sound in Host.TakeSounds()) Console.WriteLine("sound: " + sound);
    }

    private static void PrintObjects()
    {
        foreach (GameObject go in Host.ActiveObjects)
        {
            string path = go.name;
            // Walks up the parents to build a full path. Holder under Character under Person
            // prints "Person/Character/Holder".
            for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
            Console.WriteLine(path + " " + go.transform.position);
        }
    }
}
