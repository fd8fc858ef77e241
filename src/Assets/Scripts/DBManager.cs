/*
 * Keeps one persistent object that loads and saves player progress. On the first Awake it caps the
 * frame rate and reads sound, rating and first-visit flags from PlayerPrefs into static fields. It
 * then reads the datas row from the SimpleSQL database into GameManager and EmblemManager statics.
 * SaveGamePlayerData writes the current board, score and emblems back to that row, and
 * ResetAndSaveGamePlayerData writes it with the saved board cleared; both then re-query the table
 * into data.
 */
using UnityEngine;
using System.Collections.Generic;

  



public class DBManager : MonoBehaviour
{
	public static DBManager Instance;

	public SimpleSQL.SimpleSQLManager dbManager;

	static bool created = false;

	Ball savedball;

	 public static List<datas> data = null;

	public static Boomlagoon.JSON.JSONObject emblemjson = new Boomlagoon.JSON.JSONObject ();
	public static Boomlagoon.JSON.JSONObject emptyJson = new Boomlagoon.JSON.JSONObject ();
	public static Boomlagoon.JSON.JSONObject savedballsJson = new Boomlagoon.JSON.JSONObject ();

	[System.Serializable]
	public class SBD
	{
		
		public int mytype;
		public int myline;
		public int myitemtype;

		public int currentxpos;
		public int currentypos;
	}

	public SBD[] balldatas;


	public static bool GameToMain = false;



	static DBManager SQLiteInstance {
		get {
			return Instance;
		}
	}

	void Awake ()
	{
		// vSync is turned off so that the targetFrameRate of 50 takes effect.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 50;
		dbManager = GetComponent<SimpleSQL.SimpleSQLManager> ();
		
		if (!created) {

			DontDestroyOnLoad (this.gameObject);
			created = true;
		} else {
			Destroy (this.gameObject);
			return;
		}

		Instance = GetComponent <DBManager> ();


		// A stored 1 means on and 0 means off, while any other value leaves the static unchanged;
		// with no key the sound is on and 1 is written.
		if (PlayerPrefs.HasKey ("sfx")) {
			int x = PlayerPrefs.GetInt ("sfx");
			if (x == 0) {
				SoundManager.SFXOn = false;
			} else if (x == 1) {
				SoundManager.SFXOn = true;
			}
		} else {
			SoundManager.SFXOn = true;
			PlayerPrefs.SetInt ("sfx", 1);
		}

		if (PlayerPrefs.HasKey ("bgm")) {
			int x = PlayerPrefs.GetInt ("bgm");
			if (x == 0) {
				SoundManager.BGMOn = false;
			} else if (x == 1) {
				SoundManager.BGMOn = true;
			}
		} else {
			SoundManager.BGMOn = true;
			PlayerPrefs.SetInt ("bgm", 1);
		}



		// Inverted encoding: a stored 0 sets AlreadyRated true and 1 sets it false; with no key
		// the game counts as not rated.
		if (PlayerPrefs.HasKey ("AlreadyRated")) {
			int x = PlayerPrefs.GetInt ("AlreadyRated");
			if (x == 0) {
				GameManager.AlreadyRated = true;
			} else if (x == 1) {
				GameManager.AlreadyRated = false;
			}
		} else {
			GameManager.AlreadyRated = false;
		}

		// Same inverted encoding: 0 means a first visit and 1 does not; a missing key counts as a
		// first visit.
		if (PlayerPrefs.HasKey ("firstVisit")) {
			int x = PlayerPrefs.GetInt ("firstVisit");
			if (x == 0) {
				GameManager.FirstVisit = true;
			} else if (x == 1) {
				GameManager.FirstVisit = false;
			}
		} else {
			GameManager.FirstVisit = true;
		}


		LoadData ();

	}

	/// <summary>
	/// Loads the data.
	/// </summary>
	void LoadData ()
	{
		// Only the first row is used, so the datas table must hold at least one row or the
		// indexing below throws.
		data = dbManager.Query <datas> ("SELECT * FROM datas");

		GameManager.CharacterNum = data [0].chrnum;
		GameManager.CrossMarketingCount = data [0].crossmarketingcount;
		GameManager.AdmobCount = data [0].admobcount;
		GameManager.HighScore = data [0].highscore;

		// Counters drop by one on each load, e.g. a stored crossmarketingcount of 3 becomes 2,
		// while 1 or less becomes 0, which lets CrossMarketingManager show its panel again.
		if (GameManager.CrossMarketingCount > 1) {
			GameManager.CrossMarketingCount--;
			Debug.Log ("GameManager.CrossMarketingCount--;" + GameManager.CrossMarketingCount);
		} else {
			GameManager.CrossMarketingCount = 0;
		}
		if (GameManager.AdmobCount >= 1) {
			GameManager.AdmobCount--;
			Debug.Log ("GameManager.AdmobCount--;" + GameManager.AdmobCount);
		} else {
			GameManager.AdmobCount = 0;
		}
		// With no stored emblems, emblem0 to emblem19 are added to emptyJson as false and the row
		// is rewritten through ResetAndSaveGamePlayerData.
		if (data [0].gotemblems != null) {
			emblemjson = Boomlagoon.JSON.JSONObject.Parse (data [0].gotemblems.ToString ());
		} else {
			for (int i = 0; i < 20; i++) {
				emptyJson.Add ("emblem" + i, false);
			}

			ResetAndSaveGamePlayerData ();
		}


		EmblemManager.maxEmblemCount = data [0].maxemblemcount;

	}

	public void SavePlayerChrData ()
	{
		// Updates only the character number of row 1; called on quit so the chosen character
		// persists without a full save.
		string SQLQuery = @"UPDATE datas  SET chrnum = ? WHERE rowid = ?";
		dbManager.Execute (SQLQuery, GameManager.CharacterNum, 1);
	}

	public void SaveGamePlayerData ()
	{
		GameManager.ihavesavedData = true;
		EmblemManager.Instance.SaveEmbelmData ();
		GameManager.Instance.SaveEmblem ();

		Boomlagoon.JSON.JSONObject ballarray = new Boomlagoon.JSON.JSONObject ();


		// Each ball gets five keys suffixed with its list index, e.g. the third ball is stored as
		// mytype2, myline2, myitemtype2, currentXPos2 and currentYPos2; savedballcount records how
		// many indices exist.
		for (int i = 0; i < GridManager.Instance.spawnedBalls.Count; i++) {
			savedball = GridManager.Instance.spawnedBalls [i].GetComponent<Ball> ();
			ballarray.Add ("mytype" + i, (int)savedball.mytype);
			ballarray.Add ("myline" + i, (int)savedball.myline);
			ballarray.Add ("myitemtype" + i, (int)savedball.myitemtype);
			ballarray.Add ("currentXPos" + i, savedball.currentXPos);
			ballarray.Add ("currentYPos" + i, savedball.currentYPos);
		}
		// Builds a complete replacement for the stored row from the current static game state.
		datas Data = new datas {
			chrnum = GameManager.CharacterNum,

			highscore = GameManager.HighScore,
			admobcount = GameManager.AdmobCount,
			crossmarketingcount = GameManager.CrossMarketingCount,
			savedcurrentscore = GameManager.Score,
			savedemblemdatas = EmblemManager.emblemJson.ToString (),
			savedballcount = GridManager.Instance.spawnedBalls.Count,
			savedballsdatas = ballarray.ToString (),
			ihavesaveddata = 1,
			gotemblems = GameManager.gotemblemJson.ToString (),
			maxemblemcount = EmblemManager.maxEmblemCount
		};

		dbManager.UpdateTable (Data);

		// Re-reading keeps the static data list in step with what was just written.
		data = dbManager.Query <datas> ("SELECT * FROM datas");
	}

	public void ResetAndSaveGamePlayerData ()
	{
		GameManager.ihavesavedData = false;
		GameManager.Instance.SaveEmblem ();
		// Keeps character, high score, counters and emblems but clears the saved board: score 0,
		// no balls and ihavesaveddata 0.
		datas Data = new datas {
			chrnum = GameManager.CharacterNum,

			highscore = GameManager.HighScore,
			admobcount = GameManager.AdmobCount,
			crossmarketingcount = GameManager.CrossMarketingCount,
			savedcurrentscore = 0,
			savedemblemdatas = "",
			savedballcount = 0,
			savedballsdatas = null,
			ihavesaveddata = 0,
			gotemblems = GameManager.gotemblemJson.ToString (),
			maxemblemcount = EmblemManager.maxEmblemCount
		};

		dbManager.UpdateTable (Data);

		data = dbManager.Query <datas> ("SELECT * FROM datas");
	}

	void OnApplicationQuit ()
	{
		// Only the character choice is written on quit; board state is stored only when
		// SaveGamePlayerData is called.
		SavePlayerChrData ();
	}
}
