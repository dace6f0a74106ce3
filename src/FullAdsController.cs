/*
 * Fetches a full-screen ad and tracks its progress in _state, going from EIdle to EFetching to
 * EReady. A registered observer is told of success, failure, skip or click.
 * RequestAndDisplayFullAds starts FetchAds and, unless the state is idle, loads AdsScene
 * additively; there the renderer waits for EReady and reads the downloaded image from the public
 * www field. Skips and clicks set the state back to EIdle, and the instance survives scene loads.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System;

public class FullAdsController : MonoBehaviour {
	private const string adsMainUrl = "http://www.adserver.example/AdsServletMain?";
	public  int smAppIdiPhone = -1;
	public  int smAppIdAndroid = -1;
	public  int smAppIdWindow = -1;
	/// <summary>
	/// Static so BannerAdsController can build its URL from it; Awake fills it from smAppIdAndroid.
	/// </summary>
	public static int smAppId;
	private int platformId = 1; // 1 iphn, 2 android 3 windows 
	public bool ChinaEnabled = false;
	public bool SMAdsEnabled = false;

    private string fetchAdsUrl;
    public string imageURL;
    public string clickURL;
    /// <summary>
    /// Holds the current request. After a successful fetch it holds the ad image that
    /// FullScreenAdsRenderer reads, and the next fetch disposes it.
    /// </summary>
    public WWW www = null;
    private int levelToLoad;
    private string levelToLoadStr;
    private FullAdsInterface Observer;
	private string userAgent;
    public enum State
    {
        EIdle,
        EFetching,
        EReady
    };
    
    ////////////////////////////////////////////////
    // This value will hold the single instance of this class that will exist
    private static FullAdsController _instance;
    
    //Method that gives pointer to our single instance of object
    public static FullAdsController getInstance()
    {
        // Searches the scene when Awake has not yet set the instance; returns null if none exists.
        if (_instance == null)
            _instance = FindObjectOfType(typeof(FullAdsController)) as FullAdsController;
        
        return _instance;
    }
    
    
    
    // Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        // Setting the instance here lets getInstance work before Start.
        _instance = this;
		userAgent = GetSMUserAgent ();
		if (userAgent == null || userAgent == "none" || userAgent.Length <= 0) {
			UnityAndroidWrapper.RequestUserAgent ();
		}
		// platformId and smAppId take the Android values unconditionally, so the iPhone and
		// Windows ids play no part here.
		platformId = 2;
		smAppId = smAppIdAndroid;
		Debug.Log ("sm id " + smAppId);
    }
    
    // Use this for initialization
    void Start () 
    {
		_state = State.EIdle;
		// The base URL is built once; FetchAds adds the user agent if it was missing and a unique
		// TS value per request.
		fetchAdsUrl = adsMainUrl + "SMAppID=" + smAppId.ToString ()
			+ "&PlatformID=" + platformId 
				+ "&SMversion=5"
				+ "&DeviceID=" + SystemInfo.deviceUniqueIdentifier + "&SMversion=5" + "&AdsType=FullAds";
			if(userAgent != null && userAgent != "none" && userAgent.Length > 0) {
				fetchAdsUrl += "&UserAgentSM="+userAgent;
			}
	}
    
    public State _state;
    
	// Update is called once per frame
	void Update () {
		
    }
    
    public IEnumerator FetchAds()
    {
        if(!SMAdsEnabled)
            yield break;
		Debug.Log ("Requesting full ads : " + fetchAdsUrl + " US " + userAgent);
		// On desktop editors and players, a null or "none" user agent is replaced by a fixed
		// string so requests can still be made. Any value found is then escaped, appended and
		// saved.
		if (userAgent == null || userAgent == "none" || userAgent.Length <= 0) {	
			userAgent = UnityAndroidWrapper.GetUserAgent ();
			if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer || 
				Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
			{
				if(userAgent == null || userAgent == "none" )
				{
					userAgent = "Mozilla/5.0 (Linux; U; Android 4.1.2; en-gb; GT-I8262 Build/JZO54K) AppleWebKit/534.30 (KHTML, like Gecko) Version/4.0 Mobile Safari/534.30";
				}
			}
			if(userAgent != null && userAgent != "none" && userAgent.Length > 0)
			{
				userAgent = WWW.EscapeURL(userAgent);
				fetchAdsUrl += "&UserAgentSM=" + userAgent;
				SaveSMUserAgent(userAgent);
			}
			
		}

		// EFetching stops RequestFullAds and RequestAndDisplayFullAds from starting a second fetch
		// until this one ends.
		_state = State.EFetching;
        imageURL = null;
        clickURL = null;
        if(www != null)
        {
			www.Dispose();
            www = null;
        }
        
        string fetchAdsUrlWithTS = fetchAdsUrl + "&TS=" + System.DateTime.Now.Ticks;
        
        www = new WWW(fetchAdsUrlWithTS);
		Debug.Log ("fetchAdsUrl is : " + fetchAdsUrlWithTS + " US " + userAgent);
		yield return www;
		// Every failure path returns to EIdle and reports -1. AdsController's handler then removes
		// the ad scene.
		if (!string.IsNullOrEmpty (www.error))
        {
			_state = State.EIdle;
            if(Observer != null)
                Observer.FullAdsErrorReceived(-1);
            
            yield break;
        }

        if(string.IsNullOrEmpty(www.text))
        {
            _state = State.EIdle;
            if(Observer != null)
                Observer.FullAdsErrorReceived(-1);
            yield break;
        }
        JSONNode N = JSONNode.Parse(www.text);

        if(N == null)
        {
            _state = State.EIdle;
            if(Observer != null)
                Observer.FullAdsErrorReceived(-1);
            yield break;
        }

        string adsStatus = N["ResconseStatus"];
		Debug.Log("adsStatus  " + adsStatus);
        if(adsStatus != "OK")
        {
            _state = State.EIdle;
            if(Observer != null)
                Observer.FullAdsErrorReceived(-1);
            yield break;
        }
        imageURL = N["AdsImage"];
        clickURL = N["ClickURL"];
		Debug.Log("adsStatus  " + adsStatus);
        // Beacons are hit in order, each waiting for the last; their responses are ignored.
        JSONArray beaconArray = N["beacons"].AsArray;
        if((beaconArray != null) && (beaconArray.Count > 0))
        {
            int counter = 0;
            while(counter < beaconArray.Count)
            {
                if(www != null)
                {
					www.Dispose();
                    www = null;
                }
                www = new WWW (beaconArray[counter]);
                yield return www;
                counter++;
            }
        }
        if(www != null)
        {
			www.Dispose();
            www = null;
        }
        // Readiness depends only on this download succeeding; whether the data is a texture or a
        // GIF is left to the renderer.
        www = new WWW(imageURL);
        yield return www;
        if (!string.IsNullOrEmpty(www.error))
        {
            _state = State.EIdle;
            if(Observer != null)
                Observer.FullAdsErrorReceived(-1);
            yield break;
        }
      
        _state = State.EReady;
        if(Observer != null)
            Observer.FullAdsReceived();

    }
    
    public void RequestFullAds()
    {
        // Ignored while a fetch is running or when ads are disabled.
        if(_state == State.EFetching || !SMAdsEnabled)
            return;
        
        StartCoroutine(FetchAds());
    }
    
    public void DisplayFullAds(int nextLevelIndex)
    {
		// The ad scene loads whenever a fetch is under way or finished. Example: from EIdle with
		// ads enabled, StartCoroutine runs FetchAds up to its first yield, so the state is already
		// EFetching, the scene loads at once and waits for EReady. With ads disabled the state
		// stays EIdle and nothing loads.
		if (_state != State.EIdle) {
			levelToLoadStr = null;
			Application.LoadLevelAdditive("AdsScene");
		}	
    }
    
    public void RequestAndDisplayFullAds(int nextLevelIndex)
    {
        levelToLoadStr = null;
		// Returns early while fetching, so a second call cannot stack another ad scene.
		if (_state == State.EFetching) {
			return;
		}
        RequestFullAds();        
        
        DisplayFullAds(nextLevelIndex);
		
    }
    
    public void RequestAndDisplayFullAds(string nextLevelIndex)
    {
        levelToLoad = -1;
		if (_state == State.EFetching) {
			return;
		}
        
        RequestFullAds();
        
        DisplayFullAds(nextLevelIndex);
        
    }
    
    public void DisplayFullAds(string nextLevelIndex)
    {
        levelToLoad = -1;
        
    }
    
    
    /// <summary>
    /// Only one observer is kept; a later call replaces it.
    /// </summary>
    public void SetObserver(FullAdsInterface notifier)
    {
        Observer = notifier;
    }
    
	/// <summary>
	/// Going back to EIdle lets the next request fetch again.
	/// </summary>
	public void AdsSkipped()
    {
        _state = State.EIdle;
        if(Observer != null)
            Observer.FullAdsSkipped();
    }
    
    /// <summary>
    /// The link opens only if the last fetch got as far as reading ClickURL, since each fetch
    /// clears it first.
    /// </summary>
    public void FullAdsClicked()
    {
        _state = State.EIdle;

        if(clickURL != null)
        {
            UnityAndroidWrapper.OpenLinkInWebView(clickURL);
        }
        if(Observer != null)
            Observer.FullAdsClicked();

    }

	/// <summary>
	/// Uses the same key as BannerAdsController, so both share one cached value.
	/// </summary>
	private void SaveSMUserAgent(string userAgent)
	{
		PlayerPrefs.SetString ("SMUserAgent", userAgent);
	}
	
	private string GetSMUserAgent()
	{
		return PlayerPrefs.GetString ("SMUserAgent");
	}


    
    
}
