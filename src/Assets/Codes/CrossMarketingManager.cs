/*
 * Runs a one-time cross-promotion panel in the main scene. Awake posts the game id to a server,
 * loads the promo image from the JSON reply into img and keeps the store URL for GoMarket. Start
 * opens the panel only on the first Start of a session, when the network is reachable and
 * GameManager.CrossMarketingCount is zero, then sets the count to 1. UIOut plays the exit
 * animation, and SetOff hides the panel and restores the main character unless the rating panel is
 * open.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class CrossMarketingManager : MonoBehaviour
{
	private const string GetDataURL = "http://203.0.113.10/get_url";
	private string MarketURL;
	private const string key = "game_id";
	private const int value = 10;
	public RawImage img;
	public GameObject crossCanvas;
	public Animator crossAnima;
	public static bool crossmarketingOn;

	private Boomlagoon.JSON.JSONObject json = new Boomlagoon.JSON.JSONObject ();

	private int width = 500;
	private int height = 1000;


	/// <summary>
	/// Static, so it stays true across scene reloads and Start's check runs once per app session.
	/// </summary>
	public static bool checkLogin = false;

	void Awake ()
	{

		StartCoroutine (post ());



	}

	void Start ()
	{

		if (!checkLogin) {
			if (Application.internetReachability != NetworkReachability.NotReachable && GameManager.CrossMarketingCount == 0) {
				crossCanvas.gameObject.SetActive (true);

				crossmarketingOn = true;
				if (MainSceneUI.Instance.currentChrObj != null) {
					Destroy (MainSceneUI.Instance.currentChrObj);
				}
				GameManager.CrossMarketingCount = 1;

			}

			checkLogin = true;
		}

	}

	public void GoMarket ()
	{
		Application.OpenURL (MarketURL);
	}

	public void UIOut ()
	{
		SoundManager.Instance.ButtonPressed ();
		crossAnima.Play ("cm_out");
	}

	public void SetOff ()
	{
		
		if (!MainSceneUI.Instance.ratingPanelIsOn) {
			MainSceneUI.Instance.SetMainChr ();
		}
		crossCanvas.gameObject.SetActive (false);

	}

	public void GetIn ()
	{
		if (GameManager.CrossMarketingCount == 0) {
			crossCanvas.gameObject.SetActive (true);
			
			GameManager.CrossMarketingCount = 1;
		}
	



	}





	IEnumerator post ()
	{
		WWWForm form = new WWWForm ();
		form.AddField (key, value);

		WWW www = new WWW (GetDataURL, form);
		yield return www;

		if (www.error == null) {
            Boomlagoon.JSON.JSONObject json = Boomlagoon.JSON.JSONObject.Parse (www.text);
            StartCoroutine (GetTexture (json.GetString ("game_img")));
            MarketURL = json.GetString ("game_android_url");

		} else {
			Debug.Log ("WWW Error: " + www.error);
		}
		www.Dispose ();


	}

	IEnumerator GetTexture (string link)
	{
		WWW www = new WWW (link);
		yield return www;
		if (www.error == null) {
			img.texture = www.texture;
		} else {
			yield return null;
		}
		www.Dispose ();
	}

}
