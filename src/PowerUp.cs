/*
 * Times power-ups as components on a GameObject, one per PowerUpType. AttachPowerUp adds one or
 * restarts the one already there, and Update removes it once its duration has passed, firing OnEnd
 * first. Durations are read from PlayerPrefs, and buying store levels writes upgraded values taken
 * from DurationArray.
 */
using UnityEngine;
using System.Linq;

public class PowerUp : MonoBehaviour {
	public delegate void PowerUpEventsHandler();

	public enum PowerUpType { GoldenStaff, WormHole, WineBooster, TigerClaw, None }

	/// <summary>
	/// Rows follow PowerUpType order, so WormHole is the second row. Column 0 is the default, and
	/// column n is the duration for store level n.
	/// </summary>
	private static readonly float[,] DurationArray = {
		{5, 10, 15, 25, 30, 35},
		{7, 15, 25, 30, 40, 50},
		{5, 10, 15, 25, 30, 35},
		{5, 10, 15, 25, 30, 35}
	};

	private static readonly string PowerUpDurationPrefix = "PowerUpDurationTime";

	public PowerUpType powerUpType;
	public event PowerUpEventsHandler OnEnd;

	public float duration;
	private float startTime;

	// Use this for initialization
	void Start () {
		startTime = Time.time;
	}
	
	// Update is called once per frame
	void Update () {
		if (IsEnded) {
			End();
		}
	}

	private void End() {
		if (OnEnd != null) {
			OnEnd();
		}

		Destroy(this);
	}

	private bool IsEnded {
		get {
			return Time.time > startTime + duration;
		}
	}

	public float Progress {
		get {
			// Goes from 0 at attach time to 1 when the duration ends.
			return (Time.time - startTime) / duration;
		}
	}

	private static PowerUp GetPowerUp(GameObject gObj, PowerUpType type) {
		PowerUp[] powerUps = gObj.GetComponents<PowerUp>();

		return powerUps.FirstOrDefault (powerUp => powerUp.powerUpType == type);
	}

	public static bool IsPowerUpAttached(GameObject gObj, PowerUpType type) {
		if (GetPowerUp(gObj, type) != null) {
			return true;
		}

		return false;
	}

	public static float AttachPowerUp(GameObject gObj, PowerUpType type, PowerUpEventsHandler onEnd) {
		// The duration is multiplied by timeScale, so 10 at timeScale 2 gives 20. Attaching again
		// replaces OnEnd instead of adding to it.
		AttachPowerUp(gObj, type,  GetPowerUpDurationTimeForPowerUpType(type) * Time.timeScale).OnEnd = onEnd;

		return GetPowerUpDurationTimeForPowerUpType(type) * Time.timeScale;
	}

	private static PowerUp AttachPowerUp(GameObject gObj, PowerUpType type, float duration) {
		PowerUp powerUp = GetPowerUp(gObj, type);
		// A power-up of the same type that already exists is restarted, not duplicated, which
		// keeps GetPowerUp's first match the only one.
		if (powerUp != null) {
			powerUp.startTime = Time.time;
		} else {
			powerUp = gObj.AddComponent<PowerUp>();
			powerUp.powerUpType = type;
		}

		powerUp.duration = duration;

		return powerUp;
	}

	public static void UnattachPowerUp(GameObject gObj, PowerUpType type) {
		PowerUp powerUp = GetPowerUp(gObj, type);
		Destroy(powerUp);
	}

	public static void UnattachPowerUps(GameObject gObj) {
		PowerUp[] powerUps = gObj.GetComponents<PowerUp>();
		foreach (PowerUp powerUp in powerUps) {
			Destroy(powerUp);
		}
	}

	public static float GetPowerUpDurationTimeForPowerUpType(PowerUpType type) {
		// The key joins the enum name to the prefix, so WormHole gives
		// "WormHolePowerUpDurationTime". If nothing is stored, the column 0 duration is used.
		return PlayerPrefs.GetFloat(type + PowerUpDurationPrefix, DurationArray[(int) type, 0]);
	}
	
	public static void SetPowerUpDurationTimeForPowerUpType(PowerUpType type, int level) {
		// Levels above MaxPowerUpLevel are ignored.
		if (level <= StoreMenuController.MaxPowerUpLevel) {
			PlayerPrefs.SetFloat(type + PowerUpDurationPrefix, DurationArray[(int) type, level]);
		}
	}
}
