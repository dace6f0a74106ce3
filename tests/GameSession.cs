using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the player does (the example's scenes, boot first) and drives it through the host controls.
// Without a server, requests go to a closed port on this machine, so they fail at once.
public class GameSession
{
    public readonly List<string> Log = new List<string>();

    public GameSession(Action seedPrefs = null, string proxy = "http://127.0.0.1:1")
    {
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
        Host.Output = line => { lock (Log) Log.Add(line); };
        if (seedPrefs != null) seedPrefs();
        Scenes.Register();
        Host.LoadLevel(0);
        Frames(3);
    }

    public void Frames(int count, float deltaTime = 0.025f)
    {
        for (int i = 0; i != count; i++) Host.Frame(deltaTime);
    }

    // Runs frames until the condition holds, giving requests real time to finish
    public bool WaitFor(Func<bool> condition, int frames = 400)
    {
        for (int i = 0; i != frames; i++)
        {
            if (condition()) return true;
            Host.Frame(0.025f);
            Thread.Sleep(2);
        }
        return condition();
    }

    private void Drain()
    {
        while (Host.PendingInput > 0) Host.Frame(0.025f);
        Host.Frame(0.025f);
    }

    public void Tap(float x, float y) { Host.Tap(x, y); Drain(); }
    public void Swipe(string direction) { Host.Swipe(direction); Drain(); }
    public void Key(KeyCode key) { Host.Key(key); Drain(); }

    public bool Shows(string what) { return Host.Gui.Any(e => e.Texture == what || e.Text == what); }
    public Rect Find(string what) { return Host.Gui.First(e => e.Texture == what || e.Text == what).Rect; }

    public void TapOn(string what)
    {
        Rect r = Find(what);
        Tap(r.x + r.width / 2, r.y + r.height / 2);
    }

    public bool Logged(string text) { lock (Log) return Log.Any(line => line.Contains(text)); }

    public void StartRun(string mode = "normal-mode")
    {
        TapOn("play");
        TapOn(mode);
        Frames(2);
    }
}
