/*
 * Shows the full-screen ad inside the additively loaded ad scene once FullAdsController reaches
 * EReady, using the controller's downloaded www data. Images wider than 50 pixels go to the
 * renderer or GUITexture, and anything else is streamed into the GIF component. A GIF clip that
 * reports an error is treated as a skip.
 */
using UnityEngine;
using System.IO;

public class FullScreenAdsRenderer :MonoBehaviour  {
	
	private bool adsDisplayed;
	private bool isGif;
	public zneGifComponent _gifComponent;
	// Use this for initialization
	void Start () {
		adsDisplayed = false;

	}
	
	// Update is called once per frame
	void Update ()
	{
		// Checked once after the clip loads; isGif is cleared either way.
		if(_gifComponent != null && _gifComponent._clip != null && isGif)
		{
			if(_gifComponent._clip.HasError())
            {
				FullAdsController.getInstance().AdsSkipped();
            }
            isGif = false;
        }
		// adsDisplayed makes this run once per scene load, even though the state stays EReady.
		if(!adsDisplayed && FullAdsController.getInstance()._state == FullAdsController.State.EReady)
		{
			adsDisplayed = true;
			if(FullAdsController.getInstance().www.texture.width > 50)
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
                    this.gameObject.renderer.material.mainTexture = FullAdsController.getInstance().www.texture;
                }
                else if(this.gameObject.guiTexture != null)
                {
                    this.gameObject.guiTexture.texture = FullAdsController.getInstance().www.texture;
                }
            }
            else
            {
				if(_gifComponent != null)
				{
					this.GetComponent<zneGifAnimation>().enabled = true;
					isGif = true;
					MemoryStream stream = new MemoryStream(FullAdsController.getInstance().www.bytes);

					_gifComponent.LoadGifClipByStream(stream);
            
					_gifComponent.Play();
				}
            }

		}
	}

	private void OnApplicationPause(bool pauseStatus)
	{
	}

}
