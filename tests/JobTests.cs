using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job, driven as a player drives the game.
public class JobTests
{
    [Fact]
    public void StartLoadsTheMenuAndTheMainMenuOpensEachMenu()
    {
        var game = new GameSession();
        Assert.Equal("MenuScene", Application.loadedLevelName);
        // The interstitial requested at boot shows once it has loaded
        Assert.True(game.Logged("interstitial shows"));

        foreach (var menu in new[] { "options", "stats", "store", "play" })
        {
            game.TapOn(menu);
            Assert.False(game.Shows("play"));
            // Some menus label their back button "back" and others "Back".
            game.TapOn(game.Shows("back") ? "back" : "Back");
            Assert.True(game.Shows("play"));
        }
    }

    [Fact]
    public void OptionsSlidersAndTutorialAreSavedOnBack()
    {
        var game = new GameSession();
        game.TapOn("options");
        // 230 + 185 * 0.25 = 276.25, a quarter of the span that starts at 230; the saved music
        // volume reads 0.25 afterwards.
        game.Tap(230 + 185 * 0.25f, 340);
        game.Tap(230 + 185 * 0.5f, 435);
        game.TapOn("tutorial-on");
        Assert.True(game.Shows("tutorial-off"));
        // Still the default: nothing is saved before back is tapped.
        Assert.Equal(0.7f, PlayerPrefs.GetFloat("MusicVolume", 0.7f));

        game.TapOn("back");
        // The third argument is the precision in decimal places.
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("MusicVolume"), 2);
        Assert.Equal(0.5f, AudioController.SoundVolume, 2);
        Assert.Equal(0, PlayerPrefs.GetInt("Tutorial", 1));
    }

    [Fact]
    public void StatsShowTheAllTimeFiguresOfPlayedGames()
    {
        var game = new GameSession();
        game.StartRun();
        Assert.True(game.RunToDeath());
        // Floored, because the stats screen shows whole metres.
        int distance = Mathf.FloorToInt(StatsController.Instance.Distance);
        game.TapOn("menu");
        game.Frames(2);
        game.TapOn("stats");

        Assert.True(game.Shows(string.Format("{0} m", distance)));
        Assert.True(game.Shows("Total Games:"));
        // ElementAt(1) is the entry right after the label, which holds its value.
        Assert.Equal("1", Host.Gui.SkipWhile(e => e.Text != "Total Games:").ElementAt(1).Text);
    }

    [Fact]
    public void StoreUpgradesAPowerUpAndBuysAndSelectsVehicles()
    {
        var game = new GameSession(() => PlayerPrefs.SetInt("TotalBottles", 30000));
        game.TapOn("store");
        game.TapOn(StoreBuy(game, "Magnet"));
        // The Magnet upgrade costs 1000: 30000 - 1000 = 29000, and it raises the GoldenStaff
        // level.
        Assert.Equal(29000, PlayerPrefs.GetInt("TotalBottles"));
        Assert.Equal(1, PlayerPrefs.GetInt("GoldenStaffLevel"));
        Assert.Equal(10f, PowerUp.GetPowerUpDurationTimeForPowerUpType(PowerUp.PowerUpType.GoldenStaff));

        game.TapOn(StoreBuy(game, "Lotus"));
        // The Lotus costs 25000: 29000 - 25000 = 4000; buying it also selects the HoverBoard and
        // marks its achievement.
        Assert.Equal(4000, PlayerPrefs.GetInt("TotalBottles"));
        Assert.Equal(PersonController.PlayerVehicle.HoverBoard, PersonController.Vehicle);
        Assert.Equal(1, PlayerPrefs.GetInt(AchievementsController.IsAchievedPrefix + AchievementsController.UnlockHoverBoardId));

        game.Swipe("down");
        Rect running = game.Find("<color=white><size=44><b>Running</b></size></color>");
        // 60 below the Running heading is the vehicle entry that selects TheFatDragon.
        game.Tap(running.x, running.y + 60);
        Assert.Equal(PersonController.PlayerVehicle.TheFatDragon, PersonController.Vehicle);

        game.TapOn(StoreBuy(game, "Survival"));
        Assert.Equal(1, PlayerPrefs.GetInt("SurvivalModeIsBought"));
        // Survival costs 10: 4000 - 10 = 3990.
        Assert.Equal(3990, PlayerPrefs.GetInt("TotalBottles"));
    }

    // Scrolls the store until the item's Buy button is inside the list, and names it
    public static string StoreBuy(GameSession game, string item)
    {
        string name = "<color=white><size=44><b>" + item + "</b></size></color>";
        // At most 12 swipes; the button spans y + 65 to y + 105, which must lie inside the list's
        // 200 to 450.
        for (int i = 0; i != 12 && !(game.Shows(name) && game.Find(name).y + 65 >= 200 && game.Find(name).y + 105 <= 450); i++)
            game.Swipe("up");
        Rect buy = game.Find(name);
        // This entry covers the Buy button, so TapOn hits its centre at (x + 295, y + 85).
        Host.Gui.Add(new Host.GuiEntry { Text = "buy " + item, Rect = new Rect(buy.x + 250, buy.y + 65, 90, 40) });
        return "buy " + item;
    }

    [Fact]
    public void GemsMenuBuysThroughBillingOnlyWhenPaid()
    {
        var game = new GameSession();
        game.TapOn("store");
        game.TapOn("Get Gems");
        Assert.True(game.Shows("Get 7500 Chips"));

        game.Tap(100, 200);
        Assert.True(game.Logged("billing: com.ellavel.upgradeEverything1 not paid"));
        // Unpaid billing adds no gems.
        Assert.Equal(0, StatsController.Instance.TotalBottles);

        Billing.AnswerPaid(true);
        game.Tap(100, 300);
        // The paid pack at y 300 adds 45000.
        Assert.Equal(45000, StatsController.Instance.TotalBottles);

        game.TapOn("Back");
        Assert.True(game.Shows("Get Gems"));
    }

    [Fact]
    public void GameModeMenuStartsNormalAndBoughtSurvival()
    {
        var game = new GameSession();
        game.TapOn("play");
        // Survival is locked until bought, so tapping it stays in the menu scene.
        Assert.True(game.Shows("lock"));
        game.TapOn("survival-mode");
        Assert.Equal("MenuScene", Application.loadedLevelName);

        var location = Host.Find<LocationMenuController>();
        float x = location.startPosition.x;
        game.Swipe("left");
        game.Frames(10);
        // The swipe moves the location menu left.
        Assert.True(location.startPosition.x < x);

        game.ClearLog();
        // This tap leaves the mode menu for the main menu, and the interstitial shows on the way.
        game.Tap(240, 640);
        Assert.True(game.Logged("interstitial shows"));
        Assert.True(game.Shows("play"));

        // The bought flag alone unlocks survival.
        PlayerPrefs.SetInt("SurvivalModeIsBought", 1);
        game.StartRun("survival-mode");
        Assert.Equal("Game", Application.loadedLevelName);
        Assert.True(GameController.IsSurvival);
    }

    [Fact]
    public void RunMovesStripesJumpsCollectsGemsAndEndsInTheDeathScreen()
    {
        var game = new GameSession();
        game.StartRun();
        Assert.Contains(Host.ActiveObjects, o => o.name == "House(Clone)" || o.name == "Shop(Clone)" || o.name == "Tower(Clone)");
        game.Only("Gem");
        PowerUp.AttachPowerUp(GameSession.Person.gameObject, PowerUp.PowerUpType.GoldenStaff, null);
        // Sounds made so far are discarded, so the next call returns only this run's.
        Host.TakeSounds();
        game.RunTo(60);
        // The attached GoldenStaff takes gems of every stripe, so at least 3 are collected by 60.
        Assert.True(StatsController.Instance.BottlesCount >= 3);
        var pitches = Host.TakeSounds().Where(s => s.StartsWith("gem")).Select(s => s.Split(' ').Last()).ToList();
        // Each gem in a row plays 0.1 higher: 1, 1.1, 1.2.
        Assert.Equal(new[] { "1", "1.1", "1.2" }, pitches.Take(3));
        // Recycled parts hold only what their new index got: one obstacle and two buildings at most
        game.RunTo(400);
        Assert.All(TerrainController.Instance.Parts.Select(part => part.transform.Cast<Transform>().ToList()), held =>
            Assert.True(held.Count(t => t.GetComponent<Obstacle>() != null) <= 1 && held.Count(t => t.GetComponent<Building>() != null) <= 2));

        game.Swipe("left");
        // The run starts in stripe 0.
        Assert.Equal(-1, GameSession.Stripe);
        game.Swipe("up");
        Assert.Equal(GameSession.Person.movingUpAltitude, GameSession.Person.Person.localPosition.y);

        Assert.True(game.RunToDeath());
        Assert.True(game.Shows("restart"));
        game.TapOn("restart");
        Assert.False(game.Dead);
        Assert.Equal(0, StatsController.Instance.BottlesCount);
    }

    [Fact]
    public void PauseResumesAfterTheCountdownAndAsksBeforeANewGameOrTheMenu()
    {
        var game = new GameSession();
        game.StartRun();
        game.Frames(60);
        game.TapOn("pause");
        float z = GameSession.Z;
        game.Swipe("left");
        game.Frames(20);
        // While paused the runner neither moves on nor changes stripe.
        Assert.Equal(z, GameSession.Z);
        Assert.Equal(0, GameSession.Person.transform.position.x);

        game.TapOn("resume");
        Assert.True(game.Shows("pause"));
        // The countdown after resume runs in real time.
        Assert.True(game.WaitInRealTime(() => GameSession.Z > z));

        game.TapOn("pause");
        game.TapOn("new-game");
        Assert.True(game.Shows("new-text-1"));
        game.TapOn("no");
        Assert.True(game.Shows("resume"));
        game.TapOn("new-game");
        game.TapOn("yes");
        Assert.True(game.Shows("pause"));
        // Yes starts a new game from the beginning, so the runner is behind where it was.
        Assert.True(GameSession.Z < z);

        game.TapOn("pause");
        game.TapOn("main-menu");
        game.TapOn("yes");
        // The level change takes effect on the next frame.
        game.Frames(1);
        Assert.Equal("MenuScene", Application.loadedLevelName);
    }

    [Fact]
    public void BuildingsFollowTownThenFieldsOrMountainsThenTown()
    {
        var game = new GameSession();
        game.StartRun();
        // A third mountain: the mountains' sequence stays within the buildings they have
        var mountains = EnvironmentProperties.Instance.environments.First(e => e.Type == BuildingsController.Environment.EnvironmentType.Mountains);
        mountains.buildings.Add(mountains.buildings[1]);
        // No obstacles, so only buildings are collected.
        game.Only();
        var seen = new List<Building.BuildingType>();
        int lastPart = -1;
        game.WaitFor(() =>
        {
            foreach (var part in TerrainController.Instance.Parts.Where(p => p.IndexNumber > lastPart).OrderBy(p => p.IndexNumber).ToList())
            {
                lastPart = part.IndexNumber;
                foreach (Building building in part.transform.Cast<Transform>().Select(t => t.GetComponent<Building>()).Where(b => b != null))
                    if (seen.Count == 0 || seen.Last() != building.buildingType) seen.Add(building.buildingType);
            }
            return seen.Count == 3;
        }, 20000);

        Assert.Equal(Building.BuildingType.Active, seen[0]);
        Assert.NotEqual(Building.BuildingType.Active, seen[1]);
        Assert.Equal(Building.BuildingType.Active, seen[2]);
        Assert.False(game.Logged("exception"));
    }
}

public class ServiceJobTests
{
    [Fact]
    public void AchievementsAreReachedInPlayAndRetriedAtStart()
    {
        string retried = AchievementsController.UnlockStolenCapeId;
        var game = new GameSession(() => PlayerPrefs.SetInt(AchievementsController.IsAchievedPrefix + retried, 1));
        game.StartRun();
        // Without a server the retry at start fails and the flag stays unreported.
        Assert.True(game.Logged("Failed to report progress"));
        Assert.Equal(0, PlayerPrefs.GetInt(AchievementsController.IsReportedPrefix + retried, -1));

        game.Only();
        game.RunTo(500);
        GameController.Instance.GameOver();
        // 500 m reaches the 500 m achievement but not the 1000 m one.
        Assert.Equal(1, PlayerPrefs.GetInt(AchievementsController.IsAchievedPrefix + AchievementsController.FlyDragonFor500MetersId));
        Assert.Equal(0, PlayerPrefs.GetInt(AchievementsController.IsAchievedPrefix + AchievementsController.Fly1000MetersId));
    }

    [Fact]
    public void LeaderboardGetsTheRecordPostedAtGameOver()
    {
        var server = GameSession.StartServer();
        try
        {
            // The server's URL is the proxy, so every request of the game reaches it.
            var game = new GameSession(() => PlayerPrefs.SetString("UserName", "Asha"), server.Urls.First());
            game.StartRun();
            Assert.True(game.RunToDeath());
            // The score is posted in the background: ask again until the list holds it
            Board board = null;
            Assert.True(game.WaitInRealTime(() =>
            {
                if (board != null && board.Result == 0 && board.Scores.Count > 0) return true;
                // A new request goes out only when none exists or the last one has answered; a
                // pending one is left alone.
                if (board == null || board.Result != null)
                {
                    board = new Board();
                    ScoreManager.getInstance().StartCoroutine(ScoreManager.getInstance().GetLeaderBoardScores((int)GameController.GameMode.Normal, board));
                }
                return false;
            }));

            Assert.Equal(0, board.Result);
            var item = (ScoreManager.ScoreItem)board.Scores[0];
            Assert.Equal("Asha", item.name);
            Assert.Equal(StatsController.Instance.HighestScore.ToString(), item.score);
            // Position and total are both 1: the list holds only this score.
            Assert.Equal("1", board.Position);
            Assert.Equal("1", board.Total);

            // Survival is another level: a normal game's score is not in its list
            var survival = new Board();
            ScoreManager.getInstance().StartCoroutine(ScoreManager.getInstance().GetLeaderBoardScores((int)GameController.GameMode.Survival, survival));
            Assert.True(game.WaitInRealTime(() => survival.Result != null));
            Assert.Empty(survival.Scores);
        }
        finally { server.StopAsync().Wait(); }
    }

    [Fact]
    public void FullScreenAdShowsTheImageOrTheGifAndEndsInTheDeathScreen()
    {
        var server = GameSession.StartServer();
        try
        {
            var game = new GameSession(null, server.Urls.First());
            game.StartRun();
            Assert.True(game.RunToDeath());
            Assert.True(game.WaitInRealTime(() => Host.Find<AdsImage>().guiTexture.texture != null));
            Assert.Equal(320, Host.Find<AdsImage>().guiTexture.texture.width);
            game.Tap(240, 400);
            Assert.True(game.Logged("open URL: http://www.adserver.example/click?ad=1-blank.png"));
            game.Frames(1);
            // The ad goes away one frame after the tap.
            Assert.Null(Host.Find<AdsImage>());

            game.TapOn("restart");
            game.Only("Barrier");
            Assert.True(game.WaitInRealTime(() => game.Logged("gif loaded")));
            // Escape closes the ad, after which the death screen follows.
            game.Key(KeyCode.Escape);
            Assert.Null(Host.Find<AdsImage>());
            Assert.True(game.WaitFor(() => game.Dead));
        }
        finally { server.StopAsync().Wait(); }
    }

    [Fact]
    public void BannerShowsAnAdThatOpensItsLinkAndIsRefreshed()
    {
        var server = GameSession.StartServer();
        try
        {
            var game = new GameSession(null, server.Urls.First());
            var banner = Host.Find<BannerAdsController>().guiTexture;
            Assert.True(game.WaitInRealTime(() => banner.texture != null));
            game.Tap(240, 750);
            Assert.True(game.Logged("open URL: http://www.adserver.example/click?ad=1-blank.png"));
            Assert.Null(banner.texture);

            // 61 frames of 1 s are 61 s of game time, long enough for the banner to ask again.
            game.Frames(61, 1f);
            Assert.True(game.WaitInRealTime(() => game.Logged("gif loaded")));
        }
        finally { server.StopAsync().Wait(); }
    }

    [Fact]
    public void InterstitialShowsAtGameOverAndItsOpeningBringsTheDeathScreen()
    {
        var game = new GameSession();
        game.StartRun();
        game.Only("Barrier");
        game.ClearLog();
        // Crashes counts only lines logged since ClearLog.
        Assert.True(game.WaitFor(() => game.Crashes == 1, 2000));
        Assert.True(game.Logged("interstitial shows"));
        Assert.True(game.WaitFor(() => game.Dead, 100));
    }

    [Fact]
    public void MusicFollowsTheModeAndSoundsTakeTheSavedVolumes()
    {
        var game = new GameSession(() => { PlayerPrefs.SetFloat("AudioVolume", 0.5f); PlayerPrefs.SetFloat("MusicVolume", 0.3f); });
        game.StartRun();
        Assert.Contains("music-normal volume 1 pitch 1", Host.TakeSounds());
        game.TapOn("pause");
        Assert.Contains("button volume 0.5 pitch 1", Host.TakeSounds());
        // The first AudioSource plays the music at the saved 0.3.
        Assert.Equal(0.3f, Host.Find<AudioController>().GetComponents<AudioSource>()[0].volume);
    }
}
