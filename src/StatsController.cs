/*
 * Keeps the current run's score, distance and bottle count and the all-time records in
 * PlayerPrefs. PersonController feeds AddDistance every frame and AddBottle per bottle; score
 * grows by distance times Multiplier, which is 2 while WineBooster is attached to the player.
 * ReportGameOver folds the run into the stored maxima and totals, reports reached achievements and
 * saves the score. The stored bottle total also serves as the spendable wallet for
 * BuyBottleOnStore and TakeBottleLikeGameCoins.
 */
using UnityEngine;

public class StatsController : MonoBehaviour
{
    /// <summary>
    /// These strings are the PlayerPrefs keys, so renaming one leaves stored values behind under
    /// the old key.
    /// </summary>
    private const string HighestScoreKey = "HighestScore";
    private const string LongestFlyKey = "LongestFly";
    private const string MaxBottlesKey = "MaxBottles";
    private const string TotalGamesKey = "TotalGames";
    private const string TotalDistanceKey = "TotalDistance";
    private const string TotalBottlesKey = "TotalBottles";
    /// <summary>
    /// Per-type counts are kept under this prefix plus the enum name, as "CollectedTigerClaw", so
    /// renaming a PowerUpType member resets its count.
    /// </summary>
    private const string PowerUpsCollectedPrefix = "Collected";
    private const int PowerUpCollectTimes = 20;

    /// <summary>
    /// Paired by index with ScoreAchievements; ReportReached indexes both arrays with the same i,
    /// so they need equal lengths.
    /// </summary>
    private static readonly int[] ScoreThresholds = { 50000, 100000, 250000, 500000, 750000, 1000000 };
    private static readonly string[] ScoreAchievements =
    {
        AchievementsController.Score50000PointsId, AchievementsController.Score100000PointsId, AchievementsController.Score250000PointsId,
        AchievementsController.Score500000PointsId, AchievementsController.Score750000PointsId, AchievementsController.Score1MillionPointsId
    };

    private static readonly int[] BottlesThresholds = { 200, 300, 600, 900, 1200, 1500, 1800, 2100 };
    private static readonly string[] BottlesAchievements =
    {
        AchievementsController.Collect200BottlesId, AchievementsController.Collect300BottlesId, AchievementsController.Collect600BottlesId,
        AchievementsController.Collect900BottlesId, AchievementsController.Collect1200BottlesId, AchievementsController.Collect1500BottlesId,
        AchievementsController.Collect1800BottlesId, AchievementsController.Collect2100BottlesId
    };

    public static StatsController Instance;

    /// <summary>
    /// Kept as float so fractional metres add up; Score floors it.
    /// </summary>
    private float score;

    #region Current game

    public int Score
    {
        get { return Mathf.FloorToInt(score); }
    }

    public int Multiplier
    {
        // Reads PersonController.Instance, so the player must exist whenever distance is added.
        get { return PowerUp.IsPowerUpAttached(PersonController.Instance.gameObject, PowerUp.PowerUpType.WineBooster) ? 2 : 1; }
    }

    public int BottlesCount
    {
        get;
        private set;
    }

    // Metres
    public float Distance
    {
        get;
        private set;
    }

    #endregion

    #region All time

    public int HighestScore
    {
        // PlayerPrefs.GetInt gives 0 for a missing key, so a fresh install reads zeros.
        get { return PlayerPrefs.GetInt(HighestScoreKey); }
    }

    public int LongestFly
    {
        get { return PlayerPrefs.GetInt(LongestFlyKey); }
    }

    public int MaxBottles
    {
        get { return PlayerPrefs.GetInt(MaxBottlesKey); }
    }

    public int TotalGames
    {
        get { return PlayerPrefs.GetInt(TotalGamesKey); }
    }

    public int TotalDistance
    {
        get { return PlayerPrefs.GetInt(TotalDistanceKey); }
    }

    // The gems wallet
    public int TotalBottles
    {
        get { return PlayerPrefs.GetInt(TotalBottlesKey); }
    }

    #endregion

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Clears only the current run; stored records stay.
    /// </summary>
    public void ResetCurrentGameStats()
    {
        score = 0;
        Distance = 0;
        BottlesCount = 0;
    }

    /// <summary>
    /// A 0.6 m step adds 0.6 to Distance and 0.6 to score, or 1.2 while WineBooster is attached.
    /// </summary>
    public void AddDistance(float metres)
    {
        Distance += metres;
        score += metres * Multiplier;
    }

    public void AddBottle()
    {
        BottlesCount++;
    }

    public void ReportGameOver()
    {
        // Floored once and used for the longest fly, the total and the distance achievements:
        // 999.9 m counts as 999, short of the 1000 m achievement.
        int distance = Mathf.FloorToInt(Distance);

        PlayerPrefs.SetInt(HighestScoreKey, Mathf.Max(HighestScore, Score));
        PlayerPrefs.SetInt(LongestFlyKey, Mathf.Max(LongestFly, distance));
        PlayerPrefs.SetInt(MaxBottlesKey, Mathf.Max(MaxBottles, BottlesCount));
        // Each call adds a game and the run's distance and bottles to the totals, so a second call
        // for the same run counts it twice.
        PlayerPrefs.SetInt(TotalGamesKey, TotalGames + 1);
        PlayerPrefs.SetInt(TotalDistanceKey, TotalDistance + distance);
        PlayerPrefs.SetInt(TotalBottlesKey, TotalBottles + BottlesCount);

        // Every threshold reached is reported, not only the highest: a score of 260000 reports
        // 50000, 100000 and 250000.
        ReportReached(Score, ScoreThresholds, ScoreAchievements);
        ReportReached(BottlesCount, BottlesThresholds, BottlesAchievements);

        if (distance >= 1000)
        {
            AchievementsController.ReportAchievement(AchievementsController.Fly1000MetersId);
        }

        // Checks the vehicle stored at the time of game over.
        if (distance >= 500 && PersonController.Vehicle == PersonController.PlayerVehicle.TheFatDragon)
        {
            AchievementsController.ReportAchievement(AchievementsController.FlyDragonFor500MetersId);
        }

        ScoreManager.getInstance().SaveScore(Score, (int)GameController.Instance.Mode);
    }

    private static void ReportReached(int value, int[] thresholds, string[] achievementIds)
    {
        for (int i = 0; i != thresholds.Length; i++)
        {
            if (value >= thresholds[i])
            {
                AchievementsController.ReportAchievement(achievementIds[i]);
            }
        }
    }

    public void PowerUpCollected(PowerUp.PowerUpType type)
    {
        // The count persists across games; from the twentieth collection on, every further
        // collection reports the achievement again.
        int count = PlayerPrefs.GetInt(PowerUpsCollectedPrefix + type) + 1;
        PlayerPrefs.SetInt(PowerUpsCollectedPrefix + type, count);

        if (count < PowerUpCollectTimes)
        {
            return;
        }

        switch (type)
        {
            case PowerUp.PowerUpType.GoldenStaff:
                AchievementsController.ReportAchievement(AchievementsController.CollectGoldenBar20TimesId);
                break;
            case PowerUp.PowerUpType.TigerClaw:
                AchievementsController.ReportAchievement(AchievementsController.CollectTigerClaw20TimesId);
                break;
            case PowerUp.PowerUpType.WineBooster:
                AchievementsController.ReportAchievement(AchievementsController.Collect2XMegaBottle20TimesId);
                break;
            case PowerUp.PowerUpType.WormHole:
                AchievementsController.ReportAchievement(AchievementsController.CollectWormhole20TimesId);
                break;
        }
    }

    public void BuyBottleOnStore(int count)
    {
        PlayerPrefs.SetInt(TotalBottlesKey, TotalBottles + count);
    }

    // Pays from the wallet; takes nothing when it holds less
    public static bool TakeBottleLikeGameCoins(int count)
    {
        int bottles = PlayerPrefs.GetInt(TotalBottlesKey);

        // With 50 stored, asking for 60 returns false and keeps 50; asking for 30 leaves 20 and
        // returns true.
        if (bottles < count)
        {
            return false;
        }

        PlayerPrefs.SetInt(TotalBottlesKey, bottles - count);
        return true;
    }
}
