/*
 * Draws the main menu's four buttons and, on a press, tells SelectModeSceneController which menu
 * to show. It also offers shared helpers for scaling the GUI and for loading an interstitial ad.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class MainMenuController : MonoBehaviour
{
    public Texture2D playTexture;
    public Texture2D storeTexture;
    public Texture2D optionsTexture;
    public Texture2D statsTexture;

    private void OnGUI()
    {
        // Button rects are in the 480x800 design space, stacked 100 apart from y 300.
        AutoResize(480, 800);

        if (AudioController.ButtonSound(new Rect(140, 300, 200, 80), playTexture))
        {
            SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.LocationMenu);
        }

        if (AudioController.ButtonSound(new Rect(140, 400, 200, 80), storeTexture))
        {
            SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.StoreMenu);
        }

        if (AudioController.ButtonSound(new Rect(140, 500, 200, 80), optionsTexture))
        {
            SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.OptionsMenu);
        }

        if (AudioController.ButtonSound(new Rect(140, 600, 200, 80), statsTexture))
        {
            SelectModeSceneController.Instance.SetUiType(SelectModeSceneController.UIType.StatsMenu);
        }
    }

    // Scales a GUI designed for width x height to the screen
    public static void AutoResize(int width, int height)
    {
        // Scales the design space to the screen. On a 960x1600 screen the factor is 2, so
        // Rect(140, 300, 200, 80) is drawn at (280, 600, 400, 160).
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(Screen.width / (float)width, Screen.height / (float)height, 1));
    }

    public static void RequestInterstitial()
    {
        InterstitialAd interstitial = new InterstitialAd("YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID");

        AdRequest request = new AdRequest.Builder()
            .AddTestDevice("YOUR_TEST_DEVICE_ID")
            .Build();

        // Loading is asynchronous, so the ad is shown from the loaded event rather than right
        // after LoadAd.
        interstitial.OnAdLoaded += delegate { interstitial.Show(); };
        interstitial.LoadAd(request);
    }
}
