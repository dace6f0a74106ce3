/*
 * Fetches a banner ad from the ad server, fires its tracking beacons, then shows the image as a
 * static texture or an animated GIF on this object's renderer or GUITexture. Awake loads a cached
 * user agent and Start builds the request URL. While FullAdsController has ads enabled, Update
 * re-runs FetchAds every refreshTime seconds and hides the banner every displayTime seconds. A
 * click opens the ad's link and notifies the static observer.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using SimpleJSON;
using System;

public class BannerAdsController : MonoBehaviour {
	private const string adsMainUrl = "http://www.adserver.example/AdsServletMain?";
    /// <summary>
    /// Shared by every banner instance; setObserver sets it, and it is told of banner clicks.
    /// </summary>
    public static BannerAdsInterface _observer = null;
    /// <summary>
    /// Seconds between fetches. Update subtracts it from _timer rather than zeroing it, so
    /// overshoot carries over: _timer 60.3 with refreshTime 60 leaves 0.3.
    /// </summary>
    public int refreshTime = 60;
    public int displayTime = 45;

    /// <summary>
    /// Sent as PlatformID; Awake replaces the default with 2.
    /// </summary>
    private int platformId = 1; // 1 iphn, 2 android 3 windows 
    public zneGifComponent _gifComponent;
    private bool isGif = true;
    private string userAgent;

    private void Awake()
    {
		userAgent = GetSMUserAgent ();
		Debug.Log ("User agent is from save " + userAgent);
		// A saved value that is missing, empty or "none" asks the native wrapper for a user agent;
		// FetchAds reads the answer back later.
		if (userAgent == null || userAgent == "none" || userAgent.Length <= 0) {
			UnityAndroidWrapper.RequestUserAgent ();
		}

        platformId = 2;
    }

    private float _timer;
    private float _displayTimer;
    private bool _isAdsDisplaying;

    void Start () 
    {
		// The user agent goes into the URL here only when one was already saved; otherwise
		// FetchAds appends it once it has one.
		fetchAdsUrl = adsMainUrl + "SMAppID=" + FullAdsController.smAppId.ToString ()
			+ "&PlatformID=" + platformId 
				+ "&SMversion=5"
				+ "&DeviceID=" + SystemInfo.deviceUniqueIdentifier + "&SMversion=5";
		if (userAgent != null && userAgent != "none" && userAgent.Length > 0) {
			fetchAdsUrl += "&UserAgentSM=" + userAgent;
		}
        if(FullAdsController.getInstance().SMAdsEnabled)
            StartCoroutine(FetchAds());
    }

	private string fetchAdsUrl;

    void Update () 
    {
        if(!FullAdsController.getInstance().SMAdsEnabled)
            return;

        _timer += Time.deltaTime;
        if(_timer >= refreshTime)
        {
            _timer = _timer - refreshTime;
            // Stopping this behaviour's coroutines first leaves only one fetch running, so an
            // unfinished older fetch cannot later overwrite the newer ad.
            StopAllCoroutines();
            StartCoroutine(FetchAds());
        }

        _displayTimer += Time.deltaTime;
        if(_displayTimer >= displayTime)
        {
            _displayTimer = _displayTimer - displayTime;
            hideAds();
        }

        // Once a GIF clip has loaded, the display timer restarts so the animated banner gets its
        // full displayTime; clearing isGif makes this happen once per GIF.
        if(_gifComponent._clip != null && isGif)
        {
            if(_gifComponent._clip.HasError())
            {
            }
            else
            {
            }
            isGif = false;
            _isAdsDisplaying = true;
            _displayTimer = 0;
        }
    }

    void OnMouseDown()
    {
        // clickURL is null until a fetch reads one and is cleared at the start of each fetch, so
        // clicks in between do nothing.
        if(clickURL != null)
        {
            // The link opens only while something is visible, but the banner is hidden after any
            // click that has a URL.
            if(((this.gameObject.guiTexture != null) && (this.gameObject.guiTexture.texture != null))
                || ((this.gameObject.renderer != null) && (this.gameObject.renderer.enabled)))
            {
                if (_observer != null)
                    _observer.BannerAdsClicked();
                UnityAndroidWrapper.OpenLinkInWebView(clickURL);
            }
            hideAds();
        }
    }

    private string imageURL;
    private string clickURL;

    private WWW www = null;
    public IEnumerator FetchAds()
    {
		// If the wrapper has no user agent yet, the macOS editor and player fall back to a fixed
		// string. The value is then escaped, saved to PlayerPrefs and appended to the base URL, so
		// later fetches reuse it.
		if (userAgent == null || userAgent == "none" || userAgent.Length <= 0) {	
			userAgent = UnityAndroidWrapper.GetUserAgent ();
			if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
			{
				if(userAgent == null || userAgent == "none" || userAgent.Length <= 0)
				{
					userAgent = "Mozilla/5.0 (Linux; U; Android 4.1.2; en-gb; GT-I8262 Build/JZO54K) AppleWebKit/534.30 (KHTML, like Gecko) Version/4.0 Mobile Safari/534.30";
				}
			}
			if(userAgent != null && userAgent != "none" && userAgent.Length > 0)
			{
				userAgent = WWW.EscapeURL(userAgent);
				SaveSMUserAgent(userAgent);
				fetchAdsUrl += "&UserAgentSM=" + userAgent;
				Debug.Log("useragent is : " + userAgent);
			}
		}

        imageURL = null;
        clickURL = null;
        this.GetComponent<zneGifAnimation>().enabled = true;
        if(www != null)
        {
            www.Dispose();
            www = null;
        }

        // The tick count makes each request URL unique.
        string fetchAdsUrlWithTS = fetchAdsUrl + "&TS=" + System.DateTime.Now.Ticks;

        www = new WWW(fetchAdsUrlWithTS);
		Debug.Log ("fetchAdsUrl is : " + fetchAdsUrlWithTS + " US " + userAgent);
        yield return www;

        // Any network error, empty body, unparsable JSON or status other than OK ends the fetch
        // with imageURL and clickURL left null.
        if(!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            yield break;
        }

        Debug.Log(www.text);

        if(string.IsNullOrEmpty(www.text))
            yield break;

        JSONNode N = JSONNode.Parse(www.text);

        if(N == null)
            yield break;

        Debug.Log(N.ToString(""));

        string adsStatus = N["ResconseStatus"];
        if(adsStatus != "OK")
            yield break;

        imageURL = N["AdsImage"];
        clickURL = N["ClickURL"];

        // Beacon URLs are requested one after another, each waiting for the previous one. Their
        // responses are ignored, and each earlier request is disposed before the next starts.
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

        www = new WWW(imageURL);
        yield return www;

        // An image more than 50 pixels wide is shown as a texture; anything narrower is treated as
        // GIF data and its raw bytes are streamed to the GIF component.
        if(www.texture.width > 50)
        {
            if(this.gameObject.renderer != null)
            {
                this.gameObject.renderer.enabled = true;
            }
            
            isGif = false;

            this.GetComponent<zneGifAnimation>().enabled = false;
            
            if(this.gameObject.renderer != null)
            {
                this.gameObject.renderer.enabled = true;
                this.gameObject.renderer.material.mainTexture = www.texture;
            }
            else if(this.gameObject.guiTexture != null)
            {
                this.gameObject.guiTexture.texture = www.texture;
            }
        }
        else
        {
            isGif = true;

            MemoryStream stream = new MemoryStream(www.bytes);

            if(this.gameObject.renderer != null)
            {
                this.gameObject.renderer.enabled = true;
            }
            
            _gifComponent.Play();

            _gifComponent.LoadGifClipByStream(stream);
            
        }
    }

    /// <summary>
    /// Hides whichever display is active. A GUITexture holding a texture has its GIF paused and its
    /// texture cleared; otherwise an enabled renderer is disabled.
    /// </summary>
    private void hideAds()
    {
        _isAdsDisplaying = false;
 
        if((this.gameObject.guiTexture != null) && (this.gameObject.guiTexture.texture != null))
        {
            _gifComponent.Pause();
            this.gameObject.guiTexture.texture = null;
        }
        else if((this.gameObject.renderer != null) && (this.gameObject.renderer.enabled))
        {
            this.gameObject.renderer.enabled = false;
        }
    }
    
    private void OnApplicationPause(bool pauseStatus)
    {
    }
    
    private void OnApplicationFocus(bool focusStatus)
    {
    }

    /// <summary>
    /// Caches the escaped user agent so later launches skip the native request.
    /// </summary>
    private void SaveSMUserAgent(string userAgent)
	{
		PlayerPrefs.SetString ("SMUserAgent", userAgent);
	}

	/// <summary>
	/// Returns an empty string when nothing is saved, which Awake treats as missing.
	/// </summary>
	private string GetSMUserAgent()
	{
		return PlayerPrefs.GetString ("SMUserAgent");
	}

    /// <summary>
    /// Replaces any earlier observer; one observer serves every banner.
    /// </summary>
    public static void setObserver(BannerAdsInterface aObserver)
    {
        _observer = aObserver;
    }
}
