/*
 * Shows the game modes as a vertical column of buttons and starts the chosen mode by saving it to
 * PlayerPrefs and loading scene 2; mode 1 stays locked until a PlayerPrefs flag records it as
 * bought. OnGUI draws a fixed title and a back button that requests an interstitial before
 * returning to the main menu. Once the first mode is started, OnGUI also draws promotional links.
 * Swipes in Update call Next and Previous, which start a timed motion. Update copies the motion's
 * x into startPosition each frame until the end callback commits the new index.
 */
using UnityEngine;
using System.Collections.Generic;
using GoogleMobileAds.Api;

public class LocationMenuController : MonoBehaviour {

	public static InterstitialAd interstitial;
	public List<Texture2D> locationsTextures;
	public List<GUIStyle> locationStyle;
	private int screenW;
	private int screenH;
	private int paddingX;
	public Vector2 locationsSize;
	public Rect locationsPadding;
	public Vector2 startPosition;
	public Texture2D lockTexture;
	public Texture2D backTexture;
	public Texture2D gameModetexture;
	public Rect lockedRect;
	public GUISkin menuSkin; 
	public Rect  buttonBackRect;
	public Font buttonNameFont;
	public GUISkin noBordersSkin; 
	/// <summary>
	/// Index of the location in view; Next and Previous keep it within 0 to Count-1.
	/// </summary>
	private int currentLocation;
	/// <summary>
	/// True while a slide motion runs; it blocks new moves and makes Update read the motion.
	/// </summary>
	private bool moving;
	/// <summary>
	/// Set after mode 0 starts, which enables the promotional buttons in OnGUI.
	/// </summary>
	private bool isloading;
	private MotionsCollection movingMotion;
	public Texture2D buttonBackground;
	public Texture2D promotionalStyle1;
	public Texture2D promotionalStyle2;
	public Texture2D AdsPlay;
	private const float LocationsListMovingTime = 0.2f;
	/// <summary>
	/// Copy of the initial startPosition; Move measures its targets from this fixed origin, not
	/// from the animated startPosition.
	/// </summary>
	private Vector2 stPos;
	private void Start()
	{
		screenW = Screen.width;
		screenH = Screen.height;
		currentLocation = 0;
		moving = false;
		stPos = startPosition;
		GetComponent<MenuScreen>().OnNonScrollViewGUI += DisplayLocations;
	}

	private void Update()
	{
		if (InputController.Instance.IsInput(InputController.InputType.SwipeLeft))
		{
			Next();
		}
		
		if (InputController.Instance.IsInput(InputController.InputType.SwipeRight))
		{
			Previous();
		}
		
		if (moving)
		{
			startPosition = new Vector2(movingMotion[0].AbstractVector.x, startPosition.y);
		}
	}

	/// <summary>
	/// Only index 1 can be locked, and it unlocks once SurvivalModeIsBought holds a nonzero value.
	/// </summary>
	private static bool GetLocked(int index)
	{
		switch (index)
		{
		case 1:
			return PlayerPrefs.GetInt("SurvivalModeIsBought", 0) == 0;
				
		default:
			return false;
		}
	}
	
	/// <summary>
	/// Unknown indices return before any UI or scene change.
	/// </summary>
	private static void RunLocation(int index)
	{
		switch (index)
		{
		case 0:
			PlayerPrefs.SetInt("GameMode",0);
			break;
		case 1:
			PlayerPrefs.SetInt("GameMode",1);
			break;
		default:
			return;
		}

		SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.MainMenu);
		Application.LoadLevel(2);
	}
	

	/// <summary>
	/// Each button sits 250 pixels below the previous one and is sized from the screen height. A
	/// tap runs a location only if handleTap is true, the touch is not already handled, and the
	/// location is unlocked. lockedRect is relative to the group.
	/// </summary>
	private void DisplayLocations(bool handleTap)
	{	
		
		GUI.skin= noBordersSkin;
		for (int i = 0; i != locationsTextures.Count; i++)
		{
			Rect buttonLocation = new Rect(Screen.width/4,Screen.height/3 + 250 * i, Screen.height/3, Screen.height/8);
			GUI.BeginGroup(buttonLocation);
			if(GUI.Button(new Rect(0,0,buttonLocation.width,buttonLocation.height), string.Empty, locationStyle[i]) && handleTap && !InputController.Instance.IsTouchHandled && !GetLocked(i))
			{
				AudioController.PlayButtonSound();
				if (i==0) {
					RunLocation(0);
					isloading=true;
				} else {
				RunLocation(1);
			
				}
			}
			if (GetLocked(i))
			{
				GUI.DrawTexture(lockedRect, lockTexture);
			}
			GUI.EndGroup();
		}
	}
	

	
	private void OnGUI()
	{
		MainMenuController.AutoResize(480,800);
		GUI.DrawTexture(new Rect(70, 140,340, 50), gameModetexture);
		GUIStyle backStyle = new GUIStyle();
		backStyle.normal.background = backTexture;
		if(AudioController.ButtonSound(new Rect(150,590,180, 70) , string.Empty, backStyle))
		{
			MainMenuController.RequestInterstitial();
			SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.MainMenu);
		}
		if (isloading==true) {
			if (GUI.Button (new Rect (5, 255, 120, 152), promotionalStyle2, string.Empty)) {
				Application.OpenURL("market://details?id=com.solderio.motupatluhillclimb");
			}
			GUI.DrawTexture (new Rect (28, 373, 20, 20), AdsPlay);
			GUI.DrawTexture (new Rect (370, 530, 20, 20), AdsPlay);

			if (GUI.Button (new Rect (340, 405, 120, 152), promotionalStyle1, string.Empty)) {
				Application.OpenURL("market://details?id=com.example.racingtrack2017");
			}
		}

	
	}
	
	private void Move(bool next)
	{
		if (moving)
		{
			return;
		}
		// The target x is the origin minus one slot width times the new index. For example, with
		// locationsSize.x 300 and both paddings 20, moving from 0 to 1 gives stPos.x - 340.
		float destX = stPos.x + (locationsSize.x + locationsPadding.x + locationsPadding.width) * (currentLocation + (next ? 1 : -1)) * -1;

		movingMotion = new MotionsCollection();

		movingMotion.AddMotion(Motion.AddMotion(gameObject, Motion.MotionType.Abstract, Motion.BehaviourType.FromTo, Motion.FunctionType.SquareRoot, LocationsListMovingTime, 0f, new Vector3(startPosition.x, 0, 0), new Vector3(destX, 0, 0), false, true));
		moving = true;
		// currentLocation changes only when the motion ends, so bounds checks made during a slide
		// use the old index; Move also rejects calls while moving.
		movingMotion.OnMotionsEnd += delegate
		{
			moving = false;
			currentLocation += next ? 1 : -1;
			startPosition = new Vector2(destX, startPosition.y);
		};
	}
	
	/// <summary>
	/// Stops at the last texture index, just as Previous stops at 0.
	/// </summary>
	private void Next()
	{
		if (currentLocation == locationsTextures.Count - 1)
		{
			return;
		}
		Move(true);
	}
	
	private void Previous()
	{
		if (currentLocation == 0)
		{
			return;
		}	
		Move(false);
	}
}
