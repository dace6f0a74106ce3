using UnityEngine;
using GoogleMobileAds.Api;

public class AdsController : MonoBehaviour, FullAdsInterface
{
    public static bool isHoverBoardActivated = false;
    public static bool isFlyingCarpetActivated = false;
    public static bool isSpaceShipActivated = false;
    public static  bool isAdsSkipClicked = false;
    public static bool isDragonActivated = false;
    BannerView bannerView;
	public  InterstitialAd interstitial;
	
	// This value will hold the single instance of this class that will exist
	private static AdsController _instance;
	
	//Method that gives pointer to our single instance of object
	public static AdsController GetInstance() {
		// Looked up once with a scene search; returns null when no AdsController is loaded.
		if (_instance == null)
			_instance = FindObjectOfType( typeof(AdsController) ) as AdsController;
		
		return _instance;
	}

	void Start()
	{
		// Runs in Start, so FullAdsController.Awake has already set its instance when both sit in
		// this scene.
		FullAdsController.getInstance().SetObserver(this);
		RequestInterstitial();
		Application.targetFrameRate = 40;
		// Loading the menu replaces this scene; DontDestroyOnLoad in Awake keeps this object and
		// its handlers alive.
		Application.LoadLevel("MenuScene");
	}
	
	void Awake()
	{
		//Applying the DontDestroyOnLoad function so objects wont be destroyed
		DontDestroyOnLoad(transform.gameObject);		
	}
	
	void Update () {

	}
	
	public void HandleOnAdLoadedInterStitial(object sender, System.EventArgs args)
	{
		MonoBehaviour.print("OnAdLoaded event received.");
		// The interstitial is shown as soon as it loads, so each RequestInterstitial call leads to
		// one display.
		interstitial.Show();
	}
	
	public void HandleOnAdFailedToLoadInterStitial(object sender, AdFailedToLoadEventArgs args)
	{
		MonoBehaviour.print("Interstitial Failed to load: " + args.Message);
	}

	public void HandleOnAdOpenedInterStitial(object sender, System.EventArgs args) {
		MonoBehaviour.print("Interstitial clicked to load: " );
	}
	
	public void RequestInterstitial() {
		string adUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
		interstitial = new InterstitialAd(adUnitId);
		
		AdRequest request = new AdRequest.Builder().AddTestDevice("YOUR_TEST_DEVICE_ID").Build();  
		interstitial.OnAdLoaded += HandleOnAdLoadedInterStitial;
		interstitial.OnAdOpening += HandleOnAdOpenedInterStitial;
		// Load the interstitial with the request.
		interstitial.LoadAd(request);
	}

	public void ShowFullScreenAds()
	{
		FullAdsController.getInstance().RequestAndDisplayFullAds(Application.loadedLevel);
	}

	// The ads scene is loaded additively over the game: it goes once the ad is done
	private static void CloseAdsScene()
	{
		// The root is destroyed so everything the additive AdsScene brought goes with it; with no
		// renderer present nothing happens.
		FullScreenAdsRenderer ads = FindObjectOfType(typeof(FullScreenAdsRenderer)) as FullScreenAdsRenderer;
		if (ads != null)
			Destroy(ads.transform.root.gameObject);
	}

	public  void FullAdsReceived()
	{
	}

	public  void FullAdsErrorReceived(int Error)
	{
		CloseAdsScene();
	}

	public  void FullAdsSkipped()
	{
		// Skip and click close the ad the same way: death screen first, then the ads scene is
		// removed.
		GameController.DeathScreen (1.0f);
		CloseAdsScene();
		temp = 0;
	}
	
	public void FullAdsClicked()
	{
		GameController.DeathScreen (1.0f);
		CloseAdsScene();
		temp = 0;
	}
		int temp ;
	
}
