/*
 * Keeps one persistent AdMob controller that drives AdmobAd for banner and interstitial ads. It
 * tracks their state in flags that AdmobAdAgent events update. Init reads a disabled switch saved
 * in PlayerPrefs. If ads are enabled, it initialises AdmobAd with the unit IDs for the running
 * platform and starts loading both ad kinds. A show request made before an ad has loaded is stored
 * in a showIf…Ready flag and carried out when the receive event arrives. Failed loads are
 * requested again, and a dismissed interstitial starts loading the next one.
 */
using UnityEngine;

public class AdmobManager : MonoBehaviour {
	
	/// <summary>
	/// Passed by reference to AdmobAdAgent.RetainGameObject on every Awake.
	/// </summary>
	private static bool _instanceFound;
	/// <summary>
	/// Set by the first manager to wake; any later copy destroys its own gameObject.
	/// </summary>
	public static AdmobManager Instance = null;

	public AdmobAd.BannerAdType BannerAdType;
	public AdmobAd.AdLayout BannerAdPosition;

	public bool debug;

	public string BannerIdAndroid = "YOUR_ANDROID_BANNER_AD_UNIT_ID";
	public string InterstitialIdAndroid = "YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID";

	public string BannerIdIOS = "";
	public string InterstitialIdIOS = "";

	public string BannerIdWP = "";
	public string InterstitialIdWP = "";

	private bool _isInterstitialReady;
	public bool isInterstitialReady { 
		get { return _isInterstitialReady; }
		private set { _isInterstitialReady = value; }
	}

	private bool _isInterstitialLoading;
	public bool isInterstitialLoading { 
		get { return _isInterstitialLoading; }
		private set { _isInterstitialLoading = value; }
	}

	private bool _isInterstitialVisible;
	public bool isInterstitialVisible { 
		get { return _isInterstitialVisible; }
		private set { _isInterstitialVisible = value; }
	}

	private bool _showIfInterstitialReady;
	public bool showIfInterstitialReady { 
		get { return _showIfInterstitialReady; }
		private set { _showIfInterstitialReady = value; }
	}

	private bool _isBannerReady;
	public bool isBannerReady { 
		get { return _isBannerReady; }
		private set { _isBannerReady = value; }
	}

	private bool _isBannerLoading;
	public bool isBannerLoading { 
		get { return _isBannerLoading; }
		private set { _isBannerLoading = value; }
	}

	private bool _isBannerVisible;
	public bool isBannerVisible { 
		get { return _isBannerVisible; }
		private set { _isBannerVisible = value; }
	}

	private bool _showIfBannerReady;
	public bool showIfBannerReady { 
		get { return _showIfBannerReady; }
		private set { _showIfBannerReady = value; }
	}

	/// <summary>
	/// Kept as an int so it can be written straight to the PlayerPrefs key "AdmobDisabled"; a
	/// stored value other than 1 reads as enabled.
	/// </summary>
	private int _isAdvertsDisabled; // using as BOOL: 0 == false and 1 == true
	public bool isAdvertsDisabled{ 
		get { return _isAdvertsDisabled == 1; }
		private set { _isAdvertsDisabled = (value) ? 1 : 0; }
	}

	/// <summary>
	/// The two calls after the if/else also run for a duplicate, because Destroy only takes effect
	/// at the end of the frame.
	/// </summary>
	void Awake () {
		if (!Instance) {
			Instance = this;
			DontDestroyOnLoad(this);
		} else {
			Destroy(gameObject);
			Debug.LogWarning("You have duplicate AdMob Managers in your scene!");
		}
		
		AdmobAdAgent.RetainGameObject(ref _instanceFound, gameObject);
		
		AdmobAd.Instance();
	}

	/// <summary>
	/// The events are static, so OnDisable removes exactly these handlers to keep a disabled or
	/// destroyed manager from being called.
	/// </summary>
	void OnEnable() {
		AdmobAdAgent.OnReceiveAd += OnReceiveAd;
		AdmobAdAgent.OnFailedToReceiveAd += OnFailedToReceiveAd;

		AdmobAdAgent.OnReceiveAdInterstitial += OnReceiveAdInterstitial;
		AdmobAdAgent.OnFailedToReceiveAdInterstitial += OnFailedToReceiveAdInterstitial;
		AdmobAdAgent.OnPresentScreenInterstitial += OnPresentScreenInterstitial;
		AdmobAdAgent.OnDismissScreenInterstitial += OnDismissScreenInterstitial;
		AdmobAdAgent.OnAdShown += OnAdShown;
		AdmobAdAgent.OnAdHidden += OnAdHidden;

		AdmobAdAgent.OnLeaveApplicationInterstitial += OnLeaveApplicationInterstitial;
		AdmobAdAgent.OnLeaveApplication += OnLeaveApplication;
	}

	void OnDisable() {
		AdmobAdAgent.OnReceiveAd -= OnReceiveAd;
		AdmobAdAgent.OnFailedToReceiveAd -= OnFailedToReceiveAd;

		AdmobAdAgent.OnReceiveAdInterstitial -= OnReceiveAdInterstitial;
		AdmobAdAgent.OnFailedToReceiveAdInterstitial -= OnFailedToReceiveAdInterstitial;
		AdmobAdAgent.OnPresentScreenInterstitial -= OnPresentScreenInterstitial;
		AdmobAdAgent.OnDismissScreenInterstitial -= OnDismissScreenInterstitial;
		AdmobAdAgent.OnAdShown -= OnAdShown;
		AdmobAdAgent.OnAdHidden -= OnAdHidden;

		AdmobAdAgent.OnLeaveApplicationInterstitial -= OnLeaveApplicationInterstitial;
		AdmobAdAgent.OnLeaveApplication -= OnLeaveApplication;
	}

	/// <summary>
	/// The switch is read here, so it must be called before any load. For example, on a first run
	/// there is no key, so 0 is saved and both ads load; after DisableAllAds has saved 1, later
	/// calls to Init load nothing.
	/// </summary>
	public void Init(bool showBanner = false, bool showInterstitial = false) {
		if (PlayerPrefs.HasKey("AdmobDisabled")) {
			_isAdvertsDisabled = PlayerPrefs.GetInt("AdmobDisabled");
		} else {
			_isAdvertsDisabled = 0; // default to NON disabled!
			PlayerPrefs.SetInt("AdmobDisabled", _isAdvertsDisabled);
		}

		if (!isAdvertsDisabled) {
			InitAdMob();
			LoadBanner(showBanner);
			LoadInterstitial(showInterstitial);
		}
	}

	public void InitAdMob() {
		// Any platform that is neither iPhone nor WP8, such as Android or the editor, falls
		// through to the Android IDs.
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			AdmobAd.Instance().Init(BannerIdIOS, InterstitialIdIOS);
		}
		else if(Application.platform == RuntimePlatform.WP8Player)
		{
			AdmobAd.Instance().Init(BannerIdWP, InterstitialIdWP);
		}
		else
		{
			AdmobAd.Instance().Init(BannerIdAndroid, InterstitialIdAndroid);
		}
	}

	public void LoadInterstitial(bool showInterstitial = false) {
		// This guard stops a second request while one is in flight or a loaded interstitial is
		// waiting. The show request below applies in either case.
		if (!isInterstitialLoading && !isInterstitialReady) {
			AdmobAd.Instance().LoadInterstitialAd(true);
			isInterstitialLoading = true;
		}

		if (showInterstitial) {
			ShowInterstitial();
		}
	}
	
	public void ShowInterstitial() {
		// A request made before the ad is ready is kept in the flag. OnReceiveAdInterstitial later
		// shows the ad and clears the flag.
		if (isInterstitialReady) {
			AdmobAd.Instance().ShowInterstitialAd();
		} else {
			showIfInterstitialReady = true;
		}
	}

	public void LoadBanner(bool showBanner = false) {
		// Uses the same guard as LoadInterstitial, so repeated calls issue at most one pending
		// banner request.
		if (!isBannerLoading && !isBannerReady) {	
			if(Application.platform == RuntimePlatform.Android )
			{
				AdmobAd.Instance().LoadBannerAd(BannerAdType, BannerAdPosition, true);
			}
			else if(Application.platform == RuntimePlatform.IPhonePlayer)
			{
				AdmobAd.Instance().LoadBannerAd(BannerAdType, BannerAdPosition, true);
			}
			else if(Application.platform == RuntimePlatform.WP8Player)
			{
				AdmobAd.Instance().LoadBannerAd(BannerAdType, BannerAdPosition, true);
			}
			
			isBannerLoading = true;
		}
		
		if (showBanner) {
			ShowBanner();
		}
	}
	
	public void ShowBanner() {
		// A request made before the banner is ready is kept in the flag. OnReceiveAd shows the
		// banner once it arrives.
		if (isBannerReady) {
			AdmobAd.Instance().ShowBannerAd();
		} else {
			showIfBannerReady = true;
		}
	}
	
	/// <summary>
	/// Clearing showIfBannerReady keeps a banner that finishes loading later from showing itself.
	/// </summary>
	public void HideBanner() {
		isBannerVisible = false;
		showIfBannerReady = false;
		AdmobAd.Instance().HideBannerAd();
	}
	
	public void RefreshBanner() {
		AdmobAd.Instance().RefreshBannerAd();
	}
	
	/// <summary>
	/// Only the ready flag is cleared, so the next LoadBanner passes its guard and requests a new
	/// banner.
	/// </summary>
	public void DestroyBanner() {
		isBannerReady = false;
		AdmobAd.Instance().DestroyBannerAd();
	}

	/// <summary>
	/// The choice is saved, so Init skips all ad loading on later runs until EnableAllAds.
	/// </summary>
	public void DisableAllAds() {
		AdmobAd.Instance().DisableAd();

		isAdvertsDisabled = true;
		PlayerPrefs.SetInt("AdmobDisabled", _isAdvertsDisabled);
	}
	
	public void EnableAllAds() {
		AdmobAd.Instance().EnableAd();

		isAdvertsDisabled = false;
		PlayerPrefs.SetInt("AdmobDisabled", _isAdvertsDisabled);
	}

	/// <summary>
	/// The ready flag is set before ShowBanner runs, so ShowBanner calls ShowBannerAd instead of
	/// deferring again. The pending request is cleared afterwards.
	/// </summary>
	void OnReceiveAd() {
		if (debug) {
			print(GetType().ToString() + " - OnReceiveAd() Fired.");
		}
		isBannerReady = true;
		isBannerLoading = false;
		
		if (showIfBannerReady) {
			ShowBanner();
			showIfBannerReady = false;
		}
	}

	/// <summary>
	/// Clearing the loading flag first lets LoadBanner's guard pass, so a new request goes out at
	/// once and keeps any pending show.
	/// </summary>
	void OnFailedToReceiveAd(string error) {
		if (debug) {
			print(GetType().ToString() + " - OnFailedToReceiveAd() Fired. Error: " + error);
		}
		isBannerLoading = false;

		if (!isAdvertsDisabled) {
			LoadBanner(showIfBannerReady);
		}
	}

	/// <summary>
	/// The visibility flags follow the agent's shown and hidden events, not ShowBanner calls.
	/// </summary>
	void OnAdShown() {
		if (debug) {
			print(GetType().ToString() + " - OnAdShown() Fired.");
		}
		isBannerVisible = true;
	}

	void OnAdHidden() {
		if (debug) {
			print(GetType().ToString() + " - OnAdHidden() Fired.");
		}
		isBannerVisible = false;
	}

	/// <summary>
	/// Records a banner click as an analytics event.
	/// </summary>
	void OnLeaveApplication() {
		if (debug) {
			print(GetType().ToString() + " - OnLeaveApplication() Fired.");
		}
		
		GoogleAnalytics.Instance.LogEvent("AdMob Clicks", "Banner clicked", "", 0);
	}

	void OnReceiveAdInterstitial() {
		if (debug) {
			print(GetType().ToString() + " - OnReceiveAdInterstitial() Fired.");
		}
		isInterstitialReady = true;
		isInterstitialLoading = false;

		if (showIfInterstitialReady) {
			ShowInterstitial();
			showIfInterstitialReady = false;
		}
	}

	/// <summary>
	/// Clearing the loading flag lets LoadInterstitial retry at once and keep any pending show.
	/// </summary>
	void OnFailedToReceiveAdInterstitial(string error) {
		if (debug) {
			print(GetType().ToString() + " - OnFailedToReceiveAdInterstitial() Fired. Error: " + error);
		}
		isInterstitialLoading = false;
		LoadInterstitial(showIfInterstitialReady);
	}

	/// <summary>
	/// A presented interstitial is used up. Clearing ready lets the load after dismissal request a
	/// new one.
	/// </summary>
	void OnPresentScreenInterstitial() {
		if (debug) {
			print(GetType().ToString() + " - OnPresentScreenInterstitial() Fired.");
		}
		isInterstitialReady = false;
		isInterstitialVisible = true;
	}

	/// <summary>
	/// The next interstitial is preloaded but not shown.
	/// </summary>
	void OnDismissScreenInterstitial() {
		if (debug) {
			print(GetType().ToString() + " - OnDismissScreenInterstitial() Fired.");
		}
		isInterstitialVisible = false;
		LoadInterstitial(false);
	}

	/// <summary>
	/// Records an interstitial click as an analytics event.
	/// </summary>
	void OnLeaveApplicationInterstitial() {
		if (debug) {
			print(GetType().ToString() + " - OnLeaveApplicationInterstitial() Fired.");
		}

		GoogleAnalytics.Instance.LogEvent("AdMob Clicks", "Interstitial clicked", "", 0);
	}
}
