/*
 * Runs a play session. It reads the mode, tutorial flag and camera view from PlayerPrefs, restarts
 * the pool, the person, obstacle, building and terrain controllers and the stats, and swaps the
 * character model under the player's holder. Each frame it updates the HUD and derives
 * Time.timeScale from the static IsPaused flag. Game over detaches power-ups, schedules a delayed
 * death screen that pauses the game, and shows an interstitial ad whose opening reschedules that
 * screen. Resume starts a three-second wall-clock countdown, and only after it ends does the pause
 * clear.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.SocialPlatforms;

public class GameController : MonoBehaviour
{

#region AdMob

    private string chartBoostAppId = "YOUR_CHARTBOOST_APP_ID";
    private string chartBoostAppSignature = "YOUR_CHARTBOOST_APP_SIGNATURE";

#endregion

    #region Public

    // don't touch this 
    private static int levelMaintain = 1;

    /// <summary>
    /// Cast from the "GameMode" pref; a missing key reads as 0, which is Normal.
    /// </summary>
    public GameMode Mode { get; private set; }

    public enum GameMode
    {
        Survival = 1, Normal = 0
    }

    /// <summary>
    /// Applied every frame while not paused.
    /// </summary>
    public float timeScale;

    public GUIText scoreText;
    public GUIText multiplierText;
    public GUIText bottlesText;

    public static GameController Instance;

    public static float StartTime
    {
        get; private set;
    }

    public GoogleMobileAds.Api.InterstitialAd interstitial;

    public AudioClip sceneMusicNormal;
    public AudioClip sceneMusicSurvival;

    #endregion

    #region Private

    private GameObject currentCharacter;
    [HideInInspector]
    public GameObject saveCharacter;
    private Vector3 savePersonCameraPosition;

    public GameObject TheFatDragonAnimation;
    public GameObject HoverBoardAnimation;
    public GameObject StolenCapeAnimation;
    public GameObject UFOFromPlutoAnimation;
    public GameObject RoosterAnimation;

    /// <summary>
    /// Re-read in Restart; defaults to true when the "Tutorial" pref is missing.
    /// </summary>
    public static bool IsTutorial = true;

    #endregion

    private void Awake()
	{
        Instance = this;
        // Read in Awake, and again in Restart, so IsSurvival has a value before Start runs.
        Mode = (GameMode)PlayerPrefs.GetInt("GameMode");
	}

	private void Start ()
    {
        RequestInterstitial();

        scoreText.material.color = Color.white;
        multiplierText.material.color = Color.white;
        bottlesText.material.color = Color.white;

        sceneMusicNormal = SoundsProperties.Instance.sceneMusicNormal;
        sceneMusicSurvival = SoundsProperties.Instance.sceneMusicSurvival;

        AudioController.Instance.ButtonsSound = SoundsProperties.Instance.buttonsSound;

        TheFatDragonAnimation = CharactersProperties.Instance.TheFatDragonAnimation;
        HoverBoardAnimation = CharactersProperties.Instance.HoverBoardAnimation;
        StolenCapeAnimation = CharactersProperties.Instance.StolenCapeAnimation;
        UFOFromPlutoAnimation = CharactersProperties.Instance.UFOFromPlutoAnimation;
        RoosterAnimation = CharactersProperties.Instance.RoosterAnimation;

        normalSkybox = SkyboxesProperties.Instance.normalSkybox;

        // The survival skybox assigned to this component is replaced only when the properties
        // object provides one.
        if (SkyboxesProperties.Instance.survivalSkybox != null)
        {
            survivalSkybox = SkyboxesProperties.Instance.survivalSkybox;
        }
        
        Restart();
    }

    public void Restart()
    {
        // Reads the prefs anew on each restart, so changes made in menus take effect without
        // reloading the scene.
        IsTutorial = PlayerPrefs.GetInt("Tutorial", 1) == 1;
        Mode = (GameMode)PlayerPrefs.GetInt("GameMode");

        StartTime = Time.time;

        AudioController.PlayMusic((Mode == GameMode.Normal) ? sceneMusicNormal : sceneMusicSurvival);

        // A stored value of 1 selects first person; anything else, including a missing key,
        // selects third person.
        var cameraView = PlayerPrefs.GetInt("Camera") == 1;
        PersonController.PersonView = cameraView ? PersonController.ViewType.FirstPerson : PersonController.ViewType.ThirdPerson;

        UIController.Instance.SetUiType(UIController.UIType.InGame);

        RenderSettings.skybox = (Mode == GameMode.Normal) ? normalSkybox : survivalSkybox;

        // The pool is reset before the controllers restart and start taking objects from it again.
        ObjectsPool.Instance.Restart();

        PersonController.Instance.gameObject.SetActiveRecursively(true);

        PersonController.Instance.Restart();
        ObstaclesController.Instance.Restart();
        BuildingsController.Instance.Restart();
        TerrainController.Instance.Restart();
        StatsController.Instance.ResetCurrentGameStats();
        AchievementsController.ResetAchievementsInGameCounter();

        // Saved before the character swap so that wormhole swaps can restore this camera position.
        savePersonCameraPosition = PersonController.Instance.personCamera.transform.localPosition;

        // StolenCape is instantiated first as the default; the switch then replaces it for listed
        // vehicles. Any vehicle value not listed keeps the default, and StolenCape itself is
        // instantiated a second time.
        ChangeCharacterOnScene(StolenCapeAnimation, true);

        switch (PersonController.Vehicle)
        {
            case PersonController.PlayerVehicle.TheFatDragon:
                ChangeCharacterOnScene(TheFatDragonAnimation, true);
                break;

            case PersonController.PlayerVehicle.HoverBoard:
                ChangeCharacterOnScene(HoverBoardAnimation, true);
                break;

            case PersonController.PlayerVehicle.StolenCape:
                ChangeCharacterOnScene(StolenCapeAnimation, true);
                break;

            case PersonController.PlayerVehicle.UFOFromPluto:
                ChangeCharacterOnScene(UFOFromPlutoAnimation, true);
                break;
        }
    }

    public static Camera ActiveCamera
    {
        get
        {
            if (PersonController.PersonView == PersonController.ViewType.FirstPerson)
            {
                return PersonController.Instance.personCamera;
            }
            else if (PersonController.PersonView == PersonController.ViewType.ThirdPerson)
            {
                return PersonController.Instance.followingCamera;
            }

            // Returned when the view is neither first nor third person.
            return null;
        }
    }

    private void Update()
    {
        // Runs before timeScale is set, so an unpause after the countdown takes effect in the same
        // frame.
        CountDown();

        // A scale of 0 stops scaled time, but the countdown uses DateTime.Now, so it keeps running
        // while paused.
        Time.timeScale = IsPaused ? 0 : timeScale;

        if (Input.GetKeyDown(KeyCode.Q))
        {
            Debug.Break();
        }

        scoreText.fontSize = 50;
        multiplierText.fontSize = 50;
        bottlesText.fontSize = 50;

        // N0 adds group separators and rounds to a whole number, so 12345.6 shows as 12,346 under
        // a culture that uses commas.
        scoreText.text = string.Format("{0:N0}", StatsController.Instance.Score);
        multiplierText.text = string.Format("{0:N0}x", StatsController.Instance.Multiplier);
        bottlesText.text = string.Format("{0}", StatsController.Instance.BottlesCount);

        // Set again every frame while in Normal mode.
        if (Mode == GameMode.Normal) PersonController.Instance.AlcoConsumptionZero = true;
    }

    void OnGUI()
    {
    }

    public void ChangeCharacterOnScene(GameObject person, bool fromWormhole)
    {
        // Passes person as the model to show, so the prefab is both recorded and instantiated.
        // Two-argument calls resolve to this overload rather than the one with an optional
        // parameter.
        ChangeCharacterOnScene(person, fromWormhole, person);
    }

    public void ChangeCharacterOnScene(GameObject person, bool fromWormhole, GameObject character = null)
    {
        // A wormhole swap records the prefab as saveCharacter. Any other swap first saves the
        // camera position so it can be restored later.
        if (fromWormhole)
            saveCharacter = person;
        else
            savePersonCameraPosition = PersonController.Instance.personCamera.transform.localPosition;

        Destroy(currentCharacter);
        currentCharacter = null;

        // The model shown can differ from the person that is recorded: character is instantiated
        // when given, otherwise person.
        if (character == null)
        {
            currentCharacter = (GameObject)Instantiate(person,
                                                       person.transform.position,
                                                       person.transform.rotation);
        }
        else
        {
            currentCharacter = (GameObject)Instantiate(character,
                                                      character.transform.position,
                                                      character.transform.rotation);
        }

        if (currentCharacter == null)
        {
            Debug.LogError("Error: can't instatiate character prefab");
        }

        // Parented under the "Holder" child of the player's character, then reset to its origin
        // with unit scale and no rotation by the last three lines.
        currentCharacter.transform.parent = PersonController.Instance.Character.FindChild("Holder").transform;

        if (!fromWormhole)
        {
            // Non-wormhole swaps in fly mode pull the camera 1.8 down and 3.8 back from the
            // person's local position.
            if (PersonController.Instance.IsFlyMode)
            {
                PersonController.Instance.personCamera.transform.localPosition = new Vector3(0,
                    PersonController.Instance.Person.localPosition.y - 1.8f,
                    PersonController.Instance.Person.localPosition.z - 3.8f);
            }
        }
        else
        {
            PersonController.Instance.personCamera.transform.localPosition = savePersonCameraPosition;
        }

        currentCharacter.transform.localPosition = Vector3.zero;
        currentCharacter.transform.localScale = Vector3.one;
        currentCharacter.transform.localRotation = Quaternion.identity;
    }

    public void Reset(int level)
    {
        // A death screen still waiting (an ad dismissed on the death screen) must not end the new game
        StopAllCoroutines();
        Unpause();

        // 1 loads scene index 1, 2 restarts in place, and any other value only stops coroutines
        // and clears the pause flag.
        if (level == 1)
        {
            Application.LoadLevel(level);
        }
        else if (level == 2)
        {
            Restart();
        }
    }

    public static void DeathScreen(float time)
    {
        // One death screen at a time: the interstitial's opening comes right after game over scheduled one
        Instance.StopAllCoroutines();
        // WaitForSeconds counts scaled time, so if the game is already paused when this is
        // scheduled, the wait does not finish until it is unpaused.
        Instance.StartCoroutine(Instance.DeathScreenAfterTime(time));
    }

    private IEnumerator DeathScreenAfterTime(float time)
    {
        yield return new WaitForSeconds(time);

        // The game keeps running during the delay. Pause switches the UI to the pause screen, and
        // the next line overrides that with the death screen.
        Pause();
        UIController.Instance.SetUiType(UIController.UIType.DeathScreen);

		#region AdMob
        // Prepares a fresh interstitial after each death screen so one is loaded for the next game
        // over.
        RequestInterstitial();
		#endregion
    }

	#region AdMob

    private static bool IsGameCenterAvailable
    {
        get
        {
            if (Application.platform != RuntimePlatform.IPhonePlayer)
                return false;

            return false;
        }
    }

    /// <summary>
    /// Each call replaces the interstitial field with a new ad object and subscribes it, so only
    /// the latest ad's opening calls HandleOnAdOpenedInterStitial.
    /// </summary>
    public void RequestInterstitial()
    {
        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
 
        // Initialize an InterstitialAd.
        interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);

        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder()
            .AddTestDevice("YOUR_TEST_DEVICE_ID")
            .Build();
         
        interstitial.OnAdOpening += HandleOnAdOpenedInterStitial;
        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    public void HandleOnAdOpenedInterStitial(object sender, EventArgs args)
    {
        // Restarts the death-screen timer at two seconds when the ad opens.
        DeathScreen(2.0f);
    }

	#endregion

    public void GameOver()
    {
        // The steps run in this order: power-ups are detached first, the death screen is
        // scheduled, stats are reported, and then both ad calls are made.
        PowerUp.UnattachPowerUps(PersonController.Instance.gameObject);

        DeathScreen(2.0f);

        StatsController.Instance.ReportGameOver();

        AdsController.GetInstance().ShowFullScreenAds();

		#region AdMob
        interstitial.Show();
		#endregion
    }

    public static bool IsPaused
    {
        get;
        private set;
    }

    /// <summary>
    /// Calling it again while already paused does nothing. The first call switches the UI to the
    /// pause screen.
    /// </summary>
    public static void Pause()
    {
        if (IsPaused)
        {
            return;
        }

        IsPaused = true;

        UIController.Instance.SetUiType(UIController.UIType.Pause);
    }

    /// <summary>
    /// Clears only the flag; the UI is left as it is, and Resume is what restores the in-game UI.
    /// </summary>
    private static void Unpause()
    {
        if (!IsPaused)
        {
            return;
        }

        IsPaused = false;
    }

    public void CountDown()
    {
        if (isResuming)
        {
            // Measured in wall-clock time from the moment Resume was called.
            TimeSpan diff = DateTime.Now - startTime;

            if (diff.TotalSeconds > 3)
            {
                Unpause();
                countdownTexture.guiTexture.enabled = false;
                isResuming = false;
            }
            else
            {
                // The texture name ends with floor(4 - elapsed): 0.5 s gives 3, 1.2 s gives 2 and
                // 2.9 s gives 1. The texture is reloaded every frame of the countdown.
                countdownTexture.texture = Resources.Load(string.Format("resume_timer_1{0}", Mathf.FloorToInt(4 - (float)diff.TotalSeconds))) as Texture2D;
            }
        }
    }

    private DateTime startTime;

    private TimeSpan deltaTime;

    public static bool IsSurvival
    {
        get { return Instance.Mode == GameMode.Survival; }
    }

    public GUITexture countdownTexture;

    private bool isResuming;

    public Material normalSkybox;
    public Material survivalSkybox;

    /// <summary>
    /// Leaves IsPaused set; the game stays frozen until CountDown clears the flag after three
    /// seconds.
    /// </summary>
    public static void Resume()
    {
        Instance.startTime = DateTime.Now;
        Instance.countdownTexture.guiTexture.enabled = true;

        Instance.isResuming = true;

        UIController.Instance.SetUiType(UIController.UIType.InGame);
    }

    private static readonly Dictionary<string, string> appIds = new Dictionary<string, string>();

	static GameController()
	{
        appIds.Add("IOS", "YOUR_IOS_APP_ID");
	}

    /// <summary>
    /// Logs the report and passes it to the Social API; the callback logs whether it succeeded.
    /// </summary>
    private static void ReportScore(long score, string leaderboardID)
    {
        Debug.Log("Reporting score " + score + " on leaderboard " + leaderboardID);
        Social.ReportScore(score, leaderboardID, success => {
            Debug.Log(success ? "Reported score successfully" : "Failed to report score");
        });
    }
}
