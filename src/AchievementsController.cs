/*
 * Marks achievements as unlocked in PlayerPrefs and reports each one to the Social platform as
 * 100% complete. Two 0/1 flags per id are kept apart, "achieved" and "reported", so that a report
 * that fails can be sent again later. On Start the component sets the static Instance, resets the
 * per-session counter, and then resends every listed id that is achieved but not yet reported.
 * ReportAchievement is the single path that sets the flags and contacts the platform.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class AchievementsController : MonoBehaviour {

	public static AchievementsController Instance;

	public const string FlyDragonFor500MetersId = "in.ellavel.gangnamrun.flydragonfor500meters";
	public const string Collect200BottlesId = "in.ellavel.gangnamrun.collect200gems";
	public const string Score50000PointsId = "in.ellavel.gangnamrun.score50000points";
	public const string Fly1000MetersId = "in.ellavel.gangnamrun.fly1000meters";
	public const string Score100000PointsId = "in.ellavel.gangnamrun.score100000points";
	public const string Collect300BottlesId = "in.ellavel.gangnamrun.collect300gems";
	public const string CollectGoldenBar20TimesId = "in.ellavel.gangnamrun.collectmagnet20times";
	public const string FullyUpgradeGoldenBarId = "in.ellavel.gangnamrun.fullyupgrademagnet";
	public const string Collect600BottlesId = "in.ellavel.gangnamrun.collect600gems";
	public const string Score250000PointsId = "in.ellavel.gangnamrun.score250000points";
	public const string Collect900BottlesId = "in.ellavel.gangnamrun.collect900gems";
	public const string UnlockHoverBoardId = "in.ellavel.gangnamrun.unlockhoverboard";
	public const string CollectTigerClaw20TimesId = "in.ellavel.gangnamrun.collectshield20times";
	public const string FullyUpgradeTigerClawId = "in.ellavel.gangnamrun.fullyupgradeshield";
	public const string Collect1200BottlesId = "in.ellavel.gangnamrun.collect1200gems";
	public const string Score500000PointsId = "in.ellavel.gangnamrun.score500000points";
	public const string Collect2XMegaBottle20TimesId = "in.ellavel.gangnamrun.collect2xbigbite20times";
	public const string FullyUpgrade2XMegaBottleId = "in.ellavel.gangnamrun.fullyupgrade2xbigbite";
	public const string Collect1500BottlesId = "in.ellavel.gangnamrun.collect1500gems";
	public const string UnlockStolenCapeId = "in.ellavel.gangnamrun.unlockstolencape";
	public const string Collect1800BottlesId = "in.ellavel.gangnamrun.collect1800gems";
	public const string CollectWormhole20TimesId = "in.ellavel.gangnamrun.collectdoodledoo20times";
	public const string Score750000PointsId = "in.ellavel.gangnamrun.score750000points";
	public const string FullyUpgradeWormholeId = "in.ellavel.gangnamrun.fullyupgradedoodledoo";
	public const string UnlockUFOfromPlutoId = "in.ellavel.gangnamrun.unlockufofrompluto";
	public const string Collect2100BottlesId = "in.ellavel.gangnamrun.collect2100gems";
	public const string Score1MillionPointsId = "in.ellavel.gangnamrun.score1millionpoints";

	/// <summary>
	/// Each prefix is joined directly to an achievement id to form a PlayerPrefs key, such as
	/// "IsAchieved" followed by the Score50000PointsId string, and that key holds 1 or 0.
	/// </summary>
	public const string IsAchievedPrefix = "IsAchieved";
	public const string IsReportedPrefix = "IsReported";

	/// <summary>
	/// Startup scans only the ids in this array. An id reported through ReportAchievement but
	/// missing here is not resent after a failed report.
	/// </summary>
	private static readonly string[] achievementsIdArray = { FlyDragonFor500MetersId, Collect200BottlesId, Collect300BottlesId, Collect600BottlesId, Collect900BottlesId, Collect1200BottlesId, Collect1500BottlesId, Collect1800BottlesId, Collect2100BottlesId, Score50000PointsId, Score100000PointsId, Score250000PointsId, Score500000PointsId, Score750000PointsId, Score1MillionPointsId, Fly1000MetersId, CollectGoldenBar20TimesId, CollectTigerClaw20TimesId, Collect2XMegaBottle20TimesId, CollectWormhole20TimesId, FullyUpgradeGoldenBarId, FullyUpgradeTigerClawId, FullyUpgrade2XMegaBottleId, FullyUpgradeWormholeId, UnlockHoverBoardId, UnlockStolenCapeId, UnlockUFOfromPlutoId };

	/// <summary>
	/// Counts achievements first unlocked since the last reset. Reporting an id whose achieved flag
	/// is already set does not add to it.
	/// </summary>
	public static int numAchievementsInGame;

	// Use this for initialization
	void Start () {
		Instance = this;
		
		// The reset runs before the resend step. That step only touches ids already marked
		// achieved, so the counter stays at zero after Start.
		ResetAchievementsInGameCounter();
		ReportUnreportedAchievements();

		Debug.Log("acheivements  "+this.gameObject.name);

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public static void ResetAchievementsInGameCounter() {
		numAchievementsInGame = 0;
	}

	/// <summary>
	/// Once both flags for an id are 1, repeated calls do nothing. This lets gameplay call it every
	/// time a condition holds.
	/// </summary>
	public static void ReportAchievement(string achievementId) {

		bool wasAlreadyAchieved = System.Convert.ToBoolean(PlayerPrefs.GetInt(IsAchievedPrefix + achievementId, 0));
		bool wasAlreadyReported = System.Convert.ToBoolean(PlayerPrefs.GetInt(IsReportedPrefix + achievementId, 0));

		if (wasAlreadyAchieved && wasAlreadyReported) {
			return;
		}

		// Only a first-time unlock counts. A resend of a stored but unreported achievement leaves
		// the counter unchanged.
		if (!wasAlreadyAchieved) {
			numAchievementsInGame++;
		}

		IAchievement achievement = Social.CreateAchievement();
		achievement.id = achievementId;
		achievement.percentCompleted = 100.0f;

		// The achieved flag is written before the asynchronous report. It therefore persists even
		// if the report fails or its callback never runs.
		PlayerPrefs.SetInt(IsAchievedPrefix + achievementId, 1);
		
		// The callback sets the reported flag to 1 on success and 0 on failure. A 0 keeps the id
		// eligible for the next startup resend.
		achievement.ReportProgress(delegate(bool result) {
			if (result) {
				Debug.Log("Successfully reported progress");
				PlayerPrefs.SetInt(IsReportedPrefix + achievementId, 1);
			} else {
				Debug.Log("Failed to report progress");
				PlayerPrefs.SetInt(IsReportedPrefix + achievementId, 0);
			}
		});
	}

	private static void ReportUnreportedAchievements() {
		foreach(string achievement in achievementsIdArray) {
			bool wasAlreadyAchieved = System.Convert.ToBoolean(PlayerPrefs.GetInt(IsAchievedPrefix + achievement, 0));
			bool wasAlreadyReported = System.Convert.ToBoolean(PlayerPrefs.GetInt(IsReportedPrefix + achievement, 0));
			
			// An id that was never achieved is skipped, and one already reported would return
			// early inside ReportAchievement anyway.
			if (wasAlreadyAchieved && !wasAlreadyReported) {
				ReportAchievement(achievement);
			}
		}
	}
}
