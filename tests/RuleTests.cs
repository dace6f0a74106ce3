/*
 * xUnit tests that drive a GameSession harness with taps, runs and frame steps, then check
 * PlayerPrefs, StatsController and the player's state. They cover store purchases, the rules that
 * hold during a run, and how the game behaves when its web server is missing or answers badly.
 * Every test builds a new GameSession, often with a delegate that seeds PlayerPrefs before the
 * game reads them.
 */
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using UnityEngine;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class StoreRuleTests
{
    /// <summary>
    /// With 999 gems the Magnet purchase must show the sorry dialog and leave both the balance and
    /// GoldenStaffLevel unchanged.
    /// </summary>
    [Fact]
    public void TooFewGemsOpenTheDialogAndTakeNothing()
    {
        var game = new GameSession(() => PlayerPrefs.SetInt("TotalBottles", 999));
        game.TapOn("store");
        game.TapOn(JobTests.StoreBuy(game, "Magnet"));
        Assert.True(game.Shows("sorry"));
        Assert.Equal(999, PlayerPrefs.GetInt("TotalBottles"));
        Assert.Equal(0, PlayerPrefs.GetInt("GoldenStaffLevel"));

        // Tapping ok must close the dialog again.
        game.TapOn("ok");
        Assert.False(game.Shows("sorry"));
    }

    /// <summary>
    /// The Shield button upgrades TigerClaw. From level 4, with 15000 as the price count and 40000
    /// gems, one purchase leaves 40000 - 15000 = 25000 gems. It also reaches level 5, marks the
    /// item bought, sets a 35 second duration and grants the full-upgrade achievement.
    /// </summary>
    [Fact]
    public void LastUpgradeBuysThePowerUpForItsLongestDurationAndStops()
    {
        var game = new GameSession(() =>
        {
            PlayerPrefs.SetInt("TotalBottles", 40000);
            PlayerPrefs.SetInt("TigerClawLevel", 4);
            PlayerPrefs.SetInt("TigerClawBottlesCount", 15000);
        });
        game.TapOn("store");
        string buy = JobTests.StoreBuy(game, "Shield");
        game.TapOn(buy);
        Assert.Equal(25000, PlayerPrefs.GetInt("TotalBottles"));
        Assert.Equal(5, PlayerPrefs.GetInt("TigerClawLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("TigerClawIsBought"));
        Assert.Equal(35f, PowerUp.GetPowerUpDurationTimeForPowerUpType(PowerUp.PowerUpType.TigerClaw));
        Assert.Equal(1, PlayerPrefs.GetInt(AchievementsController.IsAchievedPrefix + AchievementsController.FullyUpgradeTigerClawId));

        // At level 5 a second purchase must neither charge gems nor raise the level.
        game.TapOn(JobTests.StoreBuy(game, "Shield"));
        Assert.Equal(25000, PlayerPrefs.GetInt("TotalBottles"));
        Assert.Equal(5, PlayerPrefs.GetInt("TigerClawLevel"));
    }

    /// <summary>
    /// The first banner tap happens before Billing is told the payment went through, so it must add
    /// nothing. The same tap after AnswerPaid(true) adds 300000.
    /// </summary>
    [Fact]
    public void StoreBannerAddsGemsOnlyWhenBillingPays()
    {
        var game = new GameSession();
        game.TapOn("store");
        game.TapOn("store-banner");
        Assert.Equal(0, StatsController.Instance.TotalBottles);
        Billing.AnswerPaid(true);
        game.TapOn("store-banner");
        Assert.Equal(300000, StatsController.Instance.TotalBottles);
    }
}

public class RunRuleTests
{
    /// <summary>
    /// A StolenCape run only ends after three crashes.
    /// </summary>
    [Fact]
    public void VehiclesGiveTheirLives()
    {
        var game = new GameSession(() => PlayerPrefs.SetInt("PlayerVehicle", (int)PersonController.PlayerVehicle.StolenCape));
        game.StartRun();
        Assert.True(game.RunToDeath());
        Assert.Equal(3, game.Crashes);
    }

    /// <summary>
    /// Barriers are cleared by going up and Beams by going down, so each wrong move adds exactly
    /// one crash.
    /// </summary>
    [Fact]
    public void ObstaclesAreAvoidedOnlyTheirWayOrByShieldOrFlying()
    {
        var game = new GameSession(() => PlayerPrefs.SetInt("PlayerVehicle", (int)PersonController.PlayerVehicle.UFOFromPluto));
        game.StartRun();
        game.Only("Barrier");
        game.Pass("Barrier", "up");
        Assert.Equal(0, game.Crashes);
        game.Pass("Barrier", "down");
        Assert.Equal(1, game.Crashes);

        game.Only("Beam");
        game.Pass("Beam", "down");
        Assert.Equal(1, game.Crashes);
        game.Pass("Beam", "up");
        Assert.Equal(2, game.Crashes);

        game.Only("Arc");
        Obstacle arc = GameSession.Ahead("Arc").First();
        // Arc boxes are numbered with a +2 offset on the stripe, so free stripe 0 maps to box2.
        // That hidden box is the gap the player must line up with.
        Transform gap = arc.transform.Find("ModelHolder/box" + (arc.FreeStripes[0] + 2));
        Assert.False(gap.gameObject.activeSelf);
        game.GoTo(arc.FreeStripes[0]);
        Assert.Equal(gap.position.x, GameSession.Person.transform.position.x);
        game.Pass("Arc");
        Assert.Equal(2, game.Crashes);
        // Ahead is queried again because the first arc has been passed. The player moves to stripe
        // 1 if the free stripe is 0, and to stripe 0 otherwise, so the run goes through a blocked
        // stripe.
        game.GoTo(GameSession.Ahead("Arc").First().FreeStripes[0] == 0 ? 1 : 0);
        game.Pass("Arc");
        Assert.Equal(3, game.Crashes);

        game.Only("Barrier");
        // With TigerClaw attached directly, a Barrier passed with no move must add no crash.
        PowerUp.AttachPowerUp(GameSession.Person.gameObject, PowerUp.PowerUpType.TigerClaw, null);
        game.Pass("Barrier");
        Assert.Equal(3, game.Crashes);
    }

    /// <summary>
    /// Picking up DoodleDoo turns on wormhole and fly mode, swaps the model to the Rooster and
    /// counts the pickup. Barriers met during the next 100 frames must not add crashes.
    /// </summary>
    [Fact]
    public void DoodleDooFliesOverObstaclesAsTheRoosterUntilItEnds()
    {
        var game = new GameSession(() => PlayerPrefs.SetInt("PlayerVehicle", (int)PersonController.PlayerVehicle.UFOFromPluto));
        game.StartRun();
        game.Only("DoodleDoo", "Barrier");
        game.WaitFor(() => GameSession.Person.IsWormHole, 2000);
        Assert.True(GameSession.Person.IsFlyMode);
        Assert.Equal("Rooster(Clone)", GameSession.Person.Character.Find("Holder").Cast<Transform>().First().name);
        Assert.Equal(1, PlayerPrefs.GetInt("CollectedWormHole"));
        int crashes = game.Crashes;
        game.Frames(100);
        Assert.Equal(crashes, game.Crashes);

        // The duration pref is shortened while the effect is running, and the test expects the
        // effect to end within the 400 wait.
        PlayerPrefs.SetFloat("WormHolePowerUpDurationTime", 0.2f);
        Assert.True(game.WaitFor(() => !GameSession.Person.IsWormHole, 400));
        Assert.False(GameSession.Person.IsFlyMode);
        // The model swaps back one frame after fly mode ends.
        game.Frames(1);
        Assert.Equal("UFOFromPluto(Clone)", GameSession.Person.Character.Find("Holder").Cast<Transform>().First().name);
    }

    [Fact]
    public void PowerUpsLastTheirStoreDurationAndTheMagnetTakesGemsOfEveryStripe()
    {
        var game = new GameSession(() => PlayerPrefs.SetFloat("GoldenStaffPowerUpDurationTime", 25f));
        game.StartRun();
        game.Only("Gem");
        // Gems whose local x is farther than 0.1 from the centre lie in other stripes. For
        // example, if 2 of the first 6 are off-centre, only 4 are collected without a magnet.
        int inOtherStripes = GameSession.Ahead("Gem").Take(6).Count(g => Mathf.Abs(g.transform.localPosition.x) > 0.1f);
        float to = GameSession.Ahead("Gem")[5].transform.position.z + 1;
        game.RunTo(to);
        Assert.Equal(6 - inOtherStripes, StatsController.Instance.BottlesCount);

        game.Only("Magnet");
        // A Magnet picked up during the run takes its 25 second duration from the seeded pref.
        game.WaitFor(() => PowerUp.IsPowerUpAttached(GameSession.Person.gameObject, PowerUp.PowerUpType.GoldenStaff), 1000);
        Assert.Equal(25f, GameSession.Person.GetComponent<PowerUp>().duration);
        game.Only("Gem");
        PowerUp.AttachPowerUp(GameSession.Person.gameObject, PowerUp.PowerUpType.GoldenStaff, null);
        game.RunTo(GameSession.Ahead("Gem")[5].transform.position.z + 1);
        Assert.Equal(6, StatsController.Instance.BottlesCount);

        // 1000 frames is long enough for the GoldenStaff effect to run out and be removed.
        game.Frames(1000);
        Assert.False(PowerUp.IsPowerUpAttached(GameSession.Person.gameObject, PowerUp.PowerUpType.GoldenStaff));
    }

    /// <summary>
    /// The survival music must play at full volume and normal pitch. The obstacles planned ahead
    /// include Barriers but no Gems and no DoodleDoo.
    /// </summary>
    [Fact]
    public void SurvivalPlansNoGemsAndNoDoodleDoo()
    {
        var game = new GameSession(() => PlayerPrefs.SetInt("SurvivalModeIsBought", 1));
        game.StartRun("survival-mode");
        Assert.Contains("music-survival volume 1 pitch 1", Host.TakeSounds());
        game.Only("Gem", "DoodleDoo", "Barrier");
        Assert.NotEmpty(GameSession.Ahead("Barrier"));
        Assert.Empty(GameSession.Ahead("Gem"));
        Assert.Empty(GameSession.Ahead("DoodleDoo"));
    }
}

public class ServerRuleTests
{
    /// <summary>
    /// Without a server the ad controller drops back to idle with no AdsImage. The leaderboard
    /// request reports -1, and restarting still gives a live run.
    /// </summary>
    [Fact]
    public void WithoutServerTheAdIsDroppedAndTheLeaderboardReportsFailure()
    {
        var game = new GameSession();
        game.StartRun();
        Assert.True(game.RunToDeath());
        Assert.True(game.WaitInRealTime(() => FullAdsController.getInstance()._state == FullAdsController.State.EIdle));
        Assert.Null(Host.Find<AdsImage>());

        var board = new Board();
        // The coroutine runs on ScoreManager and writes its outcome into board.Result.
        ScoreManager.getInstance().StartCoroutine(ScoreManager.getInstance().GetLeaderBoardScores(2, board));
        Assert.True(game.WaitInRealTime(() => board.Result != null));
        Assert.Equal(-1, board.Result);

        game.TapOn("restart");
        game.Frames(100);
        Assert.False(game.Dead);
    }

    [Fact]
    public void AnAdAnswerThatIsNotJsonIsAnError()
    {
        // Port 0 lets the OS choose a free port, and server.Urls then gives the real address.
        // Every path answers with HTML, so the game cannot parse the ad reply as JSON.
        WebApplication server = WebApplication.CreateBuilder(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" }).Build();
        server.MapGet("/{**path}", () => Results.Text("<html>busy</html>"));
        server.StartAsync().Wait();
        try
        {
            var game = new GameSession(null, server.Urls.First());
            game.StartRun();
            game.Only("Barrier");
            // The test waits for the game to log Position before it checks that the ad state is
            // idle and holds no image or URL.
            Assert.True(game.WaitFor(() => game.Logged("Position"), 2000));
            Assert.True(game.WaitInRealTime(() => FullAdsController.getInstance()._state == FullAdsController.State.EIdle));
            Assert.Null(Host.Find<AdsImage>());
            Assert.Null(FullAdsController.getInstance().imageURL);
        }
        finally { server.StopAsync().Wait(); }
    }
}
