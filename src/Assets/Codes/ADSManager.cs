/*
 * Keeps one ad and analytics object alive across scenes: the first instance survives scene loads
 * and any later copy destroys itself. On start it opens an analytics session, starts the
 * Supersonic agent, requests an AdMob interstitial and subscribes to rewarded-video events. When
 * the Main or Game scene loads, it wires UI buttons to the two show methods. Those methods record
 * whether the video is for an eye change (with the chosen index) or a respawn. The rewarded and
 * closed handlers read that shared flag to decide what the finished video grants.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using UnityEngine.UI;

using UnityEngine.SceneManagement;
public class ADSManager : MonoBehaviour
{
	/// <summary>
	/// App key passed to Supersonic.Agent.initRewardedVideo in Start and in both show methods.
	/// </summary>
	public const string SuperSonicIOS = "YOUR_SUPERSONIC_IOS_APP_KEY";
	public const string SuperSonicAndroid = "YOUR_SUPERSONIC_ANDROID_APP_KEY";
	

	//ios
	public const string admobIOS = "YOUR_ADMOB_IOS_AD_UNIT_ID";
	//Android
	public const string admobAndroid = "YOUR_ADMOB_ANDROID_AD_UNIT_ID";
	public GoogleAnalyticsV3 analytics;

	/// <summary>
	/// Static so it survives scene loads; Awake lets only the first ADSManager live, and later
	/// copies are destroyed before Instance is touched.
	/// </summary>
	static bool created = false;

	public static ADSManager Instance;

	/// <summary>
	/// Set by the show methods before a video plays and read by the event handlers afterwards, so
	/// the last show call decides which reward a finished video grants.
	/// </summary>
	bool isEyeChangeVideo;
	int wannaChangeEyeindex;

	static ADSManager ADSInstance
	{
		get
		{
			return Instance;
		}
	}

	InterstitialAd interstitial;

	string uniqueUserId = "placementName";
	void Awake ()
	{
		if (!created) {
			
			// The surviving object keeps its event subscriptions and interstitial across scene
			// changes.
			DontDestroyOnLoad (this.gameObject);
			created = true;
		} else {
			Destroy (this.gameObject);
			return;
		}
		// Reached only by the surviving object, so Instance keeps pointing at it.
		Instance = GetComponent<ADSManager> ();
	}

	void Start ()
	{
		analytics.StartSession (); 

		Supersonic.Agent.start ();

		RequestInterstitial ();
		// Add Rewarded Video Events
		SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;

		SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;


		SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
		SupersonicEvents.onVideoStartEvent += VideoStartEvent;
		SupersonicEvents.onVideoEndEvent += VideoEndEvent;

	
		// Runs after every handler above is attached, so they are in place when its init events
		// are raised.
		Supersonic.Agent.initRewardedVideo (SuperSonicAndroid, uniqueUserId); 
	

	}

	/// <summary>
	/// Unity calls this after each scene load, and the buttons belong to the new scene, so
	/// listeners are added again on each load. Each of the nine character buttons passes its own
	/// index 0 to 8; a ChangeCharacterUIButtons array shorter than nine throws here.
	/// </summary>
	void OnLevelWasLoaded ()
	{
		if (SceneManager.GetActiveScene ().name.Equals ("Main")) {
			MainSceneUI.Instance.ChangeCharacterUIButtons [0].onClick.AddListener (() => {
				ShowEyeChangeVideo (0);
			});
			MainSceneUI.Instance.ChangeCharacterUIButtons [1].onClick.AddListener (() => {
				ShowEyeChangeVideo (1);
			});
			MainSceneUI.Instance.ChangeCharacterUIButtons [2].onClick.AddListener (() => {
				ShowEyeChangeVideo (2);
			});
			MainSceneUI.Instance.ChangeCharacterUIButtons [3].onClick.AddListener (() => {
				ShowEyeChangeVideo (3);
			});
			MainSceneUI.Instance.ChangeCharacterUIButtons [4].onClick.AddListener (() => {
				ShowEyeChangeVideo (4);
			});
			MainSceneUI.Instance.ChangeCharacterUIButtons [5].onClick.AddListener (() => {
				ShowEyeChangeVideo (5);
			});
			MainSceneUI.Instance.ChangeCharacterUIButtons [6].onClick.AddListener (() => {
				ShowEyeChangeVideo (6);
			});
			MainSceneUI.Instance.ChangeCharacterUIButtons [7].onClick.AddListener (() => {
				ShowEyeChangeVideo (7);
			});
			MainSceneUI.Instance.ChangeCharacterUIButtons [8].onClick.AddListener (() => {
				ShowEyeChangeVideo (8);
			});
		} else if (SceneManager.GetActiveScene ().name.Equals ("Game")) {
			// Looks the respawn button up by object name in the Game scene; if no object has that
			// name, the GetComponent call throws.
			GameObject.Find ("RespawnYesBtn").GetComponent<Button> ().onClick.AddListener (() => {
				ShowRespawnVideo ();
			});
		}


	}

	/// <summary>
	/// Forwards Unity pause and resume to the Supersonic agent.
	/// </summary>
	void OnApplicationPause (bool isPaused)
	{
		if (isPaused) {
			Supersonic.Agent.onPause ();
		} else {
			Supersonic.Agent.onResume ();
		}
	}

	#region Interstitial

	/// <summary>
	/// Shows the Respawn video.
	/// </summary>
	public void ShowRespawnVideo ()
	{
		// Clearing the flag routes the later rewarded and closed events to their respawn branches.
		isEyeChangeVideo = false;
		if (Supersonic.Agent.isRewardedVideoAvailable ()) {
			Supersonic.Agent.showRewardedVideo ();
		} else {
			// When no video is available, it re-initialises and then calls show straight away.
			Supersonic.Agent.initRewardedVideo (SuperSonicAndroid, uniqueUserId); 
			Supersonic.Agent.showRewardedVideo ();
		}
	}
	/// <summary>
	/// Shows the eye change video.
	/// </summary>
	/// <param name="index">Index.</param>
	public void ShowEyeChangeVideo (int index)
	{
		isEyeChangeVideo = true;
		// Kept so RewardedVideoAdRewardedEvent can apply this character index once the video has
		// paid out.
		wannaChangeEyeindex = index;
		if (Supersonic.Agent.isRewardedVideoAvailable ()) {
			Supersonic.Agent.showRewardedVideo ();
		} else {
			Supersonic.Agent.initRewardedVideo (SuperSonicAndroid, uniqueUserId); 
			Supersonic.Agent.showRewardedVideo ();
			Debug.Log ("no ad to show");
		}
	}

	void RewardedVideoInitSuccessEvent ()
	{
		Debug.Log ("RewardedVideoInitSuccessEvent");
	}


	void RewardedVideoInitFailEvent (SupersonicError error)
	{
		// Only an eye-change request reacts to an init failure, by closing the character panel; a
		// respawn request gets no handling here.
		if (isEyeChangeVideo) {
			MainSceneUI.Instance.CharacterPanel.SetActive (false);

			Debug.Log ("Init rewarded EYE CHANGE VIDEO error ");
		}

	}


	void RewardedVideoAdOpenedEvent ()
	{
		Debug.Log ("RewardedVideoAdOpenedEvent");
	}

	void RewardedVideoAdClosedEvent ()
	{
		Debug.Log ("RewardedVideoAdClosedEvent");
		// Acts whenever the video closes, independent of the rewarded event: the eye-change path
		// hides the character panel, and the respawn path calls the static
		// GameManager.RespawnPlayer.
		if (isEyeChangeVideo) {
			MainSceneUI.Instance.CharacterPanel.SetActive (false);

			Debug.Log ("Change Chr Show Video Success");
		} else {
			GameManager.RespawnPlayer ();
			Debug.Log ("Respawn Video Shoing Success\t\t\t**\t*\t**\t*\t**\t*\t**\t*\t**\t**\t**\t*\t**\t**\t**\t*\t");
			
		}
	}

	void VideoAvailabilityChangedEvent (bool available)
	{

	
	}


	void VideoStartEvent ()
	{
		Debug.Log ("VideoStartEvent");
	}


	void VideoEndEvent ()
	{
		Debug.Log ("VideoEndEvent");
	}

	void RewardedVideoAdRewardedEvent (SupersonicPlacement placement)
	{
		// Grants the reward for the stored flag: either it switches to the character at
		// wannaChangeEyeindex and plays the success sound, or it respawns through
		// GameManager.Instance.
		if (isEyeChangeVideo) {
			
			MainSceneUI.Instance.ChangeChr (wannaChangeEyeindex);
			SoundManager.Instance.ChangedCharacterSuccess ();
			Debug.Log ("Change Chr Show Video Success");
		} else {
			GameManager.Instance.NonStaticRespawnPlayer ();
			Debug.Log ("Respawn Video Shoing Success");
			
		}
	}

	#endregion

	#region Admob

	//Request Interstitial Ads.
	public void RequestInterstitial ()
	{
		// The Android ad unit id is used for every request.
		string adUnitId = ADSManager.admobAndroid;

		// Each call replaces the interstitial field with a new InterstitialAd and starts loading
		// it.
		interstitial = new InterstitialAd (adUnitId);
		AdRequest request = new AdRequest.Builder ().Build ();

		interstitial.LoadAd (request);



	}
		
	public void ShowInterstitial ()
	{
		if (interstitial.IsLoaded ()) {
			interstitial.Show ();
			Debug.Log ("show admob interstitial success");
			// A fresh request right after showing means the next call has an ad loading.
			RequestInterstitial ();
		} else {
			
			RequestInterstitial ();

			interstitial.Show ();
		
		}

	}

	#endregion
	void OnApplicationQuit ()
	{
		// Ends the analytics session opened in Start.
		analytics.StopSession ();
	}
}
