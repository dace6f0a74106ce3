using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the player does (the example's scenes, boot first) and drives it through the host controls.
// Without a server, requests go to a closed port on this machine, so they fail at once.
public class GameSession
{
    public readonly List<string> Log = new List<string>();

    /// <summary>
    /// Prefs are reloaded and emptied before seedPrefs runs, so seeded values are the only ones
    /// present when the boot scene first reads them.
    /// </summary>
    public GameSession(Action seedPrefs = null, string proxy = "http://127.0.0.1:1")
    {
        // Each session sets its own proxy before the web client is reset, so a server started for
        // one test is not reused by the next.
        Environment.SetEnvironmentVariable("WWW_PROXY", proxy);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", null);
        WWW.ResetClient();
        Host.Reset();
        PlayerPrefs.Reload();
        PlayerPrefs.DeleteAll();
        Billing.AnswerPaid(false);
        // A new start of the program: the game's static state begins anew
        typeof(GameController).GetProperty("IsPaused").GetSetMethod(true).Invoke(null, new object[] { false });
        StoreMenuController.isInsufficientRing = false;
        UIController.isNewGameClicked = false;
        UIController.isMainMenuPauseScreeClicked = false;
        // All access to Log takes lock(Log), so output written outside the frame loop does not
        // race the readers.
        Host.Output = line => { lock (Log) Log.Add(line); };
        // A fixed seed makes the planned road repeat from run to run.
        UnityEngine.Random.seed = 7;
        if (seedPrefs != null) seedPrefs();
        Scenes.Register();
        Host.LoadLevel(0);
        // A few frames let the first level start before a test acts.
        Frames(3);
    }

    public void Frames(int count, float deltaTime = 0.025f)
    {
        // Count must not be negative; zero runs no frame.
        for (int i = 0; i != count; i++) Host.Frame(deltaTime);
    }

    public bool WaitFor(Func<bool> condition, int frames = 400)
    {
        // The condition is checked before each frame, so a condition that already holds costs
        // none; 400 frames of 0.025 s are 10 s of game time.
        for (int i = 0; i != frames && !condition(); i++) Host.Frame(0.025f);
        return condition();
    }

    // Runs frames until the condition holds, giving requests and the clock up to 10 s of real time
    public bool WaitInRealTime(Func<bool> condition)
    {
        var watch = System.Diagnostics.Stopwatch.StartNew();
        while (!condition() && watch.ElapsedMilliseconds < 10000)
        {
            Host.Frame(0.025f);
            // The sleep gives background requests real time to finish between frames.
            Thread.Sleep(10);
        }
        return condition();
    }

    private void Drain()
    {
        while (Host.PendingInput > 0) Host.Frame(0.025f);
        // One frame more after the queue empties, so Gui shows what the last input changed.
        Host.Frame(0.025f);
    }

    public void Tap(float x, float y) { Host.Tap(x, y); Drain(); }
    public void Swipe(string direction) { Host.Swipe(direction); Drain(); }
    public void Key(KeyCode key) { Host.Key(key); Drain(); }

    public bool Shows(string what) { return Host.Gui.Any(e => e.Texture == what || e.Text == what); }
    /// <summary>
    /// First throws when nothing matches, so check Shows first where the entry may be absent.
    /// </summary>
    public Rect Find(string what) { return Host.Gui.First(e => e.Texture == what || e.Text == what).Rect; }

    public void TapOn(string what)
    {
        Rect r = Find(what);
        Tap(r.x + r.width / 2, r.y + r.height / 2);
    }

    public bool Logged(string text) { lock (Log) return Log.Any(line => line.Contains(text)); }
    public void ClearLog() { lock (Log) Log.Clear(); }

    public void StartRun(string mode = "normal-mode")
    {
        TapOn("play");
        TapOn(mode);
        Frames(2);
    }

    public static PersonController Person { get { return PersonController.Instance; } }
    public static float Z { get { return Person.transform.position.z; } }
    /// <summary>
    /// Example: x = -1.9 with a stripe width of 2 gives -0.95, which rounds to stripe -1.
    /// </summary>
    public static int Stripe { get { return Mathf.RoundToInt(Person.transform.position.x / Person.stripeWidth); } }

    // A new game whose road holds only these obstacles, one on each part from ObstaclesController.startAtPart on
    public void Only(params string[] names)
    {
        foreach (Obstacle obstacle in HidrancesProperties.Instance.obstacles)
            obstacle.Frequency = names.Contains(obstacle.name) ? 1f / names.Length : 0f;
        GameController.Instance.Reset(2);
        WaitFor(() => Z > 0);
    }

    public static Obstacle[] Ahead(string name)
    {
        return TerrainController.Instance.Parts.SelectMany(part => part.transform.Cast<Transform>().Select(t => t.GetComponent<Obstacle>()))
            .Where(o => o != null)
            .Where(o => o.name == name + "(Clone)" && o.gameObject.activeInHierarchy && o.transform.position.z > Z)
            .OrderBy(o => o.transform.position.z).ToArray();
    }

    // Moves the runner to a stripe by swipes
    public void GoTo(int stripe)
    {
        while (Stripe != stripe) Swipe(stripe < Stripe ? "left" : "right");
    }

    // The server stand-in on a free port of this machine
    public static WebApplication StartServer()
    {
        // Port 0 lets the system pick a free port; server.Urls holds the one chosen.
        WebApplication server = ServerProgram.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
        server.StartAsync().Wait();
        return server;
    }

    public int Crashes { get { lock (Log) return Log.Count(line => line.StartsWith("log: crash")); } }

    // Runs up to the next obstacle of that name in the runner's stripe, swipes just before it and runs past it
    public void Pass(string name, string swipe = null)
    {
        // An obstacle across all stripes matches any stripe; First throws when none is ahead.
        Obstacle next = Ahead(name).First(o => o.Width == Obstacle.ObstacleWidth.AllStripes || Mathf.RoundToInt(o.transform.localPosition.x / Person.stripeWidth) == Stripe);
        float z = next.transform.position.z;
        // The swipe comes 5 units before the obstacle and the run ends 1 unit past it.
        RunTo(z - 5);
        if (swipe != null) Swipe(swipe);
        RunTo(z + 1);
    }

    /// <summary>
    /// 2000 frames are 50 s of game time.
    /// </summary>
    public void RunTo(float z) { WaitFor(() => Z >= z, 2000); }
    public bool Dead { get { return Shows("restart"); } }

    // Barriers on every part: the runner crashes until the death screen
    public bool RunToDeath()
    {
        Only("Barrier");
        return WaitFor(() => Dead, 4000);
    }
}

// The leaderboard's observer, as the game's caller of GetLeaderBoardScores hands one in
public class Board : ScoreManager.ScoreManagerInterface
{
    /// <summary>
    /// Null until an answer arrives, which tells "no answer yet" from a failure.
    /// </summary>
    public int? Result;
    public System.Collections.ArrayList Scores;
    public string Position, Total;

    public void LBResponseReceived(int result, System.Collections.ArrayList scores, string position, string total, string userScore)
    {
        Result = result; Scores = scores; Position = position; Total = total;
    }
}
