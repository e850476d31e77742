/*
 * Keeps a single banner ad alive across scene loads and lets other code show or hide it. Awake
 * creates a top smart banner and requests an ad, and AdLoaded hides the banner each time an ad
 * loads, so it only appears after ShowAd.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;

public class B_AdMob : MonoBehaviour {    
    private BannerView bannerView;

    void Awake () {
        // Any count of AdMob-tagged objects other than one, such as two after a scene reload,
        // destroys this object.
        if(GameObject.FindGameObjectsWithTag ("AdMob").Length != 1) {
			Destroy(this.gameObject);
		}else{
            DontDestroyOnLoad (this.gameObject);
 
            string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

            bannerView = new BannerView (adUnitId, AdSize.SmartBanner, AdPosition.Top);
            
            bannerView.AdLoaded += this.AdLoaded;

            AdRequest request = new AdRequest.Builder ().Build ();
            bannerView.LoadAd (request);
        }
    }

    // Called when an ad request has successfully loaded.
    void AdLoaded(object sender, System.EventArgs args) {
        bannerView.Hide ();
    }

    public void ShowAd() {       
        bannerView.Show ();
    }

    public void HideAd() {
        AdRequest request = new AdRequest.Builder ().Build ();
        bannerView.LoadAd (request);
        bannerView.Hide ();
    }
}
