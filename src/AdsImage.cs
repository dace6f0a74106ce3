/*
 * Turns touches and mouse clicks on the full-screen ad into skip or click reports to
 * FullAdsController, setting AdsController's shared skip flag first.
 */
using UnityEngine;

public class AdsImage :MonoBehaviour  {

	public  GUITexture skipButton;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.touchCount > 0) {
			// Only the first touch is tested, and the skip button is tested before the ad image,
			// so a touch over both counts as a skip.
			if(skipButton != null && skipButton.HitTest(Input.touches[0].position))
			{
				AdsController.isAdsSkipClicked = true;
				FullAdsController.getInstance ().AdsSkipped();
			}
			else if (guiTexture.HitTest(Input.touches[0].position))
			{
				AdsController.isAdsSkipClicked = true;
				FullAdsController.getInstance ().FullAdsClicked();
			}
		}	
	}

	void  OnMouseDown()
	{
		AdsController.isAdsSkipClicked = true;
		FullAdsController.getInstance ().FullAdsClicked();
	}
}
