/*
 * Shows a bottom banner ad unless the player has purchased or holds an active premium code, and
 * switches scenes seven seconds after starting. Awake creates the banner, wires handlers that only
 * log, and loads a request built in test or normal mode. OnDestroy hides and destroys the banner
 * if Awake created one.
 */
using UnityEngine;
using Assets.SyranexAPI.Scripts;
using GoogleMobileAds.Api;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class GoogleAdsScript : MonoBehaviour {

    [SerializeField]
    private string _deviceId;

    [SerializeField]
    private bool _isTesting = false;

	BannerView bannerView;

	void Awake ()
	{

	    // Returning here leaves bannerView null, which OnDestroy relies on to skip teardown.
	    if (SyranexAPI.Instance.IsPurchased || SyranexAPI.Instance.PremiumCodeActive)
	    {
	        return;
	    }

	        bannerView = new BannerView("ca-app-pub-0000000000000000/0000000000", AdSize.Banner, AdPosition.Bottom);
	        // Register for ad events.
	        bannerView.OnAdLoaded += HandleBannerLoaded;
	        bannerView.OnAdFailedToLoad += HandleBannerFailedToLoad;
	        bannerView.OnAdOpening += HandleBannerOpened;
	        bannerView.OnAdClosed += HandleBannerClosed;
	        bannerView.OnAdLeavingApplication += HandleBannerLeftApplication;
	        // Load a banner ad.


	        AdRequest request;
	        // In test mode the simulator and the serialized _deviceId are registered as test
	        // devices; otherwise a plain request is sent.
	        if (_isTesting)
	        {
	            request = new AdRequest.Builder()
	                // Mark as test device.
	                .AddTestDevice("SIMULATOR")
	                .AddTestDevice(_deviceId)
	                .Build();
	        }
	        else
	        {
	            request = new AdRequest.Builder().Build();
	        }

	        bannerView.LoadAd(request);
	    }

    void Start()
    {
        // Invoke looks the method up by name, so renaming LoadNextLevel stops the scene switch; it
        // runs whether or not a banner was created.
        Invoke("LoadNextLevel", 7);
    }

    void LoadNextLevel()
    {
        SceneManager.LoadScene(4);
    }

    public void HandleBannerLoaded(object sender, System.EventArgs args)
	{
		print("HandleBannerLoaded event received.");
	}


	public void HandleBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleFailedToReceiveAd event received with message: " + args.Message);
	}

	public void HandleBannerOpened(object sender, System.EventArgs args)
	{
		print("HandleBannerOpened event received");
	}

	void HandleBannerClosing(object sender, System.EventArgs args)
	{
		print("HandleBannerClosing event received");
	}

	public void HandleBannerClosed(object sender, System.EventArgs args)
	{
		print("HandleBannerClosed event received");
	}

	public void HandleBannerLeftApplication(object sender, System.EventArgs args)
	{
		print("HandleBannerLeftApplication event received");
	}

	void OnDestroy()
	{
        if (bannerView == null)
        {
            return;
        }

        bannerView.Hide();
		bannerView.Destroy();
	}
}
