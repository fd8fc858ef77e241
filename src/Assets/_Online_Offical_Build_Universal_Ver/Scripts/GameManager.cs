/*
 * Runs the game scene and holds its shared static state: Score, HighScore, isPlaying,
 * askedRespawned and the emblem flags. GameStart begins a round. GameFinished handles death in two
 * stages: the first death offers the respawn panel and sets askedRespawned, and a death after that
 * shows game over, reports the leaderboard, counts toward an ad and clears the balls.
 * RespawnPlayer resumes play. Emblem flags move between GotEmblems and DBManager.emblemjson
 * through LoadEmblem and SaveEmblem, and the class also drives async scene changes, pause and quit
 * panels through Time.timeScale, sound toggle icons and the game-over score count-up.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using Boomlagoon.JSON;

public class GameManager : MonoBehaviour
{
    public enum ControlType
    {
        LRTouch,
        FullSwipe,

    }
    public static bool isPlaying = false;
    /// <summary>
    /// Set true once respawn has been offered and cleared by GameStart; it picks which branch of
    /// GameFinished runs.
    /// </summary>
    public static bool askedRespawned = false;

    public static GameManager Instance;

    public static bool isWating = false;

    public static int Score;
    public static int HighScore;


    public static int CharacterNum;

    public static int CrossMarketingCount;
    public static int AdmobCount;

    public static bool ihavesavedData = false;
  
    public GameObject MainPanel;
    public GameObject GameOverPanel;
    public GameObject InGame_Panel;
    public GameObject InGame_RespawnPanel;
    public GameObject InGame_PausePanel;
    public GameObject InGame_CreditPanel;
    public GameObject InGame_TutorialPanel;

    public int maxEmblemCount;

    public Text GameOverBest;
    public Text GameOverScore;

    public GameObject LoadingPanel;

    /// <summary>
    /// Starts with 20 entries, but EmblemManager.Init replaces it with an array sized to its
    /// Emblems.
    /// </summary>
    public static bool[] GotEmblems = new bool[20];
    public static JSONObject gotemblemJson = new JSONObject();

    /// <summary>
    /// Countdown of game overs between interstitial ads; see ShowInit.
    /// </summary>
    public static int AdmobInGameCount = 3;

    public static int defaultPoint = 1;
    public static bool FirstVisit = false;


    /// <summary>
    /// The three events are raised at the end of GameFinished's game-over branch, GameStart and
    /// RespawnPlayer respectively.
    /// </summary>
    public static event GameFinishedHandler OnGameFinished = null;
    public delegate void GameFinishedHandler();

    public static event GameStartHandler OnGameStart = null;
    public delegate void GameStartHandler();

    public static event RespawnHandler OnRespawnPlayer = null;
    public delegate void RespawnHandler();
    /// <summary>
    /// SetSoundIcon needs sfxbtn, bgmbtn and both sprite arrays assigned before this runs.
    /// </summary>
    void Awake()
    {
        Instance = GetComponent<GameManager>();

        PlayerController.currentMovingObjCount = 0;

        LoadEmblem();

        SetSoundIcon();

    }
  
    

    public static Vector2[] vec = new Vector2[] { new Vector2(0.1f, 0.2f)
                                                , new Vector2(-0.1f, 0.2f)
                                                , new Vector2(0.2f, 0.1f)
                                                , new Vector2(0.2f, -0.1f) };
    public static Vector2[] idlevec = new Vector2[] { new Vector2(0.1f, 0.1f)
                                               , new Vector2(-0.1f, 0.1f)
                                             , new Vector2(0.1f, 0.1f)
                                             , new Vector2(0.1f, -0.1f) };
    /// <summary>
    /// Score thresholds that raise the ball-type count in maxBallType.
    /// </summary>
    public static int[] NextLevels = new int[] { 20000, 80000 };
    public static bool igotit = false;



    public void ReRoadScene()
    {
        SoundManager.Instance.ButtonPressed();
        StartCoroutine(ChangeSceneCoroutine("Game"));
    }



    /// <summary>
    /// Player data is saved before the load starts, and GameToMain is set in the same frame, before
    /// the async load can finish.
    /// </summary>
    public void LoadMainScene()
    {
        SoundManager.Instance.ButtonPressed();
        DBManager.Instance.ResetAndSaveGamePlayerData();
        StartCoroutine(ChangeSceneCoroutine("Main"));
        DBManager.GameToMain = true;


    }

    /// <summary>
    /// The pause panel set timeScale to 0, and that global value would otherwise carry into the
    /// Main scene.
    /// </summary>
    public void PauseToMain()
    {
        SoundManager.Instance.ButtonPressed();
        Instance.SaveEmblem();
        Time.timeScale = 1;
        DBManager.Instance.ResetAndSaveGamePlayerData();
        StartCoroutine(ChangeSceneCoroutine("Main"));
        DBManager.GameToMain = true;
    }



    /// <summary>
    /// Shows the loading panel and polls once per frame until the load reports done.
    /// </summary>
    IEnumerator ChangeSceneCoroutine(string SceneName)
    {
        LoadingPanel.gameObject.SetActive(true);
        SoundManager.Instance.ButtonPressed();

   
        AsyncOperation async = SceneManager.LoadSceneAsync(SceneName);

        while (!async.isDone)
        {

            yield return true;
        }

        LoadingPanel.gameObject.SetActive(false);
    }

    public void NonStaticGameFinished()
    {
        GameFinished();
    }

    /// <summary>
    /// The first death in a round takes the else branch and offers respawn; once askedRespawned is
    /// true, the next death ends the game.
    /// </summary>
    public static void GameFinished()
    {

        if (askedRespawned == true)
        {
            SoundManager.Instance.WhenCanRespawn();

            // GameOverPanel's Panel_In animation plays after a 0.5 s delay.
            Instance.delay();
            Instance.SaveEmblem();

            DBManager.Instance.ResetAndSaveGamePlayerData();

            // When the reference is missing it is looked up by name; only an already-held
            // reference is activated here.
            if (Instance.GameOverPanel == null)
            {
                Instance.GameOverPanel = GameObject.Find("GameOver Panel");
            }

            else
            {

                if(Instance.GameOverPanel.activeInHierarchy == false)
                {
                    Instance.GameOverPanel.SetActive(true);
                }

            }


        
            if(Instance.InGame_RespawnPanel.activeInHierarchy == true)
            {
                Instance.InGame_RespawnPanel.SetActive(false);
            }
            

            if (Score >= HighScore)
            {
                HighScore = Score;
            }

            PlayerController.Instance.SetPlayerDead();

            PlayerController.Instance.SetPlayerJoint(false);

            Instance.SetGameOverTxt();

            PlayerController.currentMovingObjCount = 0;
     
            isPlaying = false;

            // Reports HighScore rather than this round's Score.
            SocialPlatformManager.Instance.ReportLeaderBoardScore(HighScore);


            SoundManager.Instance.WhenDie();

            // Counts this game over toward the next interstitial, then clears the board.
            Instance.ShowInit();
            GridManager.Instance.DestroryAllBalls();

            if (OnGameFinished != null)
            {
                OnGameFinished();
            }

        }

        else
        {

            SoundManager.Instance.WhenCanRespawn();
            Instance.SaveEmblem();

            DBManager.Instance.ResetAndSaveGamePlayerData();

            if (Instance.InGame_RespawnPanel == null)
            {
                Instance.InGame_RespawnPanel = GameObject.Find("Respawn Panel");
            }

            else
            {

                if (Instance.InGame_RespawnPanel.activeInHierarchy == false)
                {
                    Instance.InGame_RespawnPanel.SetActive(true);
                }

            }



            if (Instance.GameOverPanel.activeInHierarchy == true)
            {
                Instance.GameOverPanel.SetActive(false);
            }



            if (Score >= HighScore)
            {
                HighScore = Score;
            }

            PlayerController.Instance.SetPlayerDead();

            PlayerController.Instance.SetPlayerJoint(false);
            isPlaying = false;

            PlayerController.currentMovingObjCount = 0;
        
            Instance.PopupRespawnPanel();
            // Set last, so the next call of GameFinished goes to the game-over branch.
            askedRespawned = true;
        }
    }

    public static void GameStart()
    {

        isPlaying = true;
        askedRespawned = false;
        PlayerController.Instance.CheckAndSetArrow();
        Instance.TOPText.text = "TOP\n" + HighScore;

        GameScoreText.Instance.txtObj.text = Score.ToString();
        PlayerController.Instance.SetPlayerStartInit();

        if (OnGameStart != null)
        {
            OnGameStart();
        }
    }

    public void NonStaticRespawnPlayer()
    {
        RespawnPlayer();
    }

    /// <summary>
    /// askedRespawned stays true, so the next death after respawning ends the game.
    /// </summary>
    public static void RespawnPlayer()
    {

        PlayerController.Instance.SetPlayerJoint(true);

        GridManager.Instance.RespawnInit();
        PlayerController.Instance.SetRespawnInit();

        isPlaying = true;

        Instance.GameOverPanel.GetComponent<Animator>().Play("Panel_Out");
        Instance.InGame_RespawnPanel.GetComponent<Animator>().Play("Panel_SideOut");

        if(OnRespawnPlayer != null)
        {
            OnRespawnPlayer();
        }
    }

    public void delay()
    {
        StartCoroutine(delayAni());
    }

    IEnumerator delayAni()
    {
        yield return new WaitForSeconds(0.5f);
        Instance.GameOverPanel.GetComponent<Animator>().Play("Panel_In");

    }

    public void PopupRespawnPanel()
    {
        InGame_RespawnPanel.GetComponent<Animator>().Play("Panel_SideIn");
    }

    /// <summary>
    /// Score 50000 lies in [20000, 80000) and returns 4; below 20000 returns 3; 80000 or more
    /// returns 5; a negative score matches no branch and returns 0.
    /// </summary>
    public static int maxBallType()
    {
        int answer = 0;

        if (Score >= 0 && Score < NextLevels[0])
        {
            answer = 3;
        }
        else if (Score >= NextLevels[0] && Score < NextLevels[1])
        {
            answer = 4;
        }

        else if (Score >= NextLevels[1])
        {
            answer = 5;
        }

        return answer;
    }

    /// <summary>
    /// Writes fixed indices 0–19, so GotEmblems needs at least 20 entries.
    /// </summary>
    public void SaveEmblem()
    {
        gotemblemJson.Clear();
        for (int i = 0; i < 20; i++)
        {
            gotemblemJson.Add("emblem" + i, GotEmblems[i]);
        }
         DBManager.emblemjson = gotemblemJson;
    }

    /// <summary>
    /// Reads the "emblem"+i keys over the current length of GotEmblems.
    /// </summary>
    public void LoadEmblem()
    {
        for(int i = 0; i < GotEmblems.Length; i++)
        {
            GotEmblems[i] = DBManager.emblemjson.GetBoolean("emblem"+i);
   
        }

        

      
    }

    public void SetPause(bool isOn)
    {
        SoundManager.Instance.ButtonPressed();
        InGame_PausePanel.SetActive(isOn);

        if(isOn == true)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
    public void SetGameOverTxt()
    {

        GameOverBest.text = "BEST " + HighScore;

        StartCoroutine(getScoreLerp());
    }
    public AnimationCurve ac;
    /// <summary>
    /// Waits 0.8 s, then counts from 0 to Score over about 2 s, since t gains 0.5 per second, with
    /// the rate shaped by ac. With a linear curve and Score 1200, t = 0.5 shows "600"; a score of 0
    /// skips the loop and leaves "0".
    /// </summary>
    IEnumerator getScoreLerp()
    {
        GameOverScore.text = "0";

        if (Score > 0)
        {
            yield return new WaitForSeconds(0.8f);

            float t = 0;

            while (t < 1)
            {
                t += Time.deltaTime * 0.5f;
                float txtnum = Mathf.Lerp(0, Score, ac.Evaluate(t));
                GameOverScore.text = txtnum.ToString("#");
                yield return null;
            }
        }
    }

    public Button BGMContollBtn;
    public Button SFXContollBtn;
    public Button Tutorial;
    public Sprite[] sfxsprite;
    public Sprite[] bgmsprite;
    public Image sfxbtn;
    public Image bgmbtn;

    /// <summary>
    /// Sprite index 1 marks the sound as on and index 0 as off; PauseSFXContorl and SetSoundIcon
    /// use the same convention.
    /// </summary>
    public void PauseBGMContorl()
    {
        SoundManager.Instance.SetBGM();
        SoundManager.Instance.BGMPlay();
        if (SoundManager.BGMOn)
        {
            bgmbtn.sprite = bgmsprite[1];
        }

        else
        {
            bgmbtn.sprite = bgmsprite[0];
        }

        SoundManager.Instance.ButtonPressed();
    }
    public void PauseSFXContorl()
    {
        SoundManager.Instance.SetSFX();

        if (SoundManager.SFXOn)
        {
            sfxbtn.sprite = sfxsprite[1];
        }

        else
        {
            sfxbtn.sprite = sfxsprite[0];
        }
        SoundManager.Instance.ButtonPressed();

    }

    public static bool AlreadyRated;


    public Text TOPText;

    public GameObject quitPanel;

    bool quitPanelIsOn = false;

    /// <summary>
    /// Clamps the moving-object counter at zero; Escape toggles the quit panel.
    /// </summary>
    private void LateUpdate()
    {
        if (PlayerController.currentMovingObjCount < 0) { PlayerController.currentMovingObjCount = 0; }

        if (Input.GetKeyDown(KeyCode.Escape))
        {


            if (!quitPanelIsOn)
            {
                ShowQuitPanel(true);

            }
            else
            {
                ShowQuitPanel(false);

            }
        }
    }

    /// <summary>
    /// Opening the quit panel closes the pause, credit and tutorial panels and freezes time;
    /// closing it sets timeScale back to 1.
    /// </summary>
    public void ShowQuitPanel(bool isOn)
    {
        SoundManager.Instance.ButtonPressed();
        quitPanel.SetActive(isOn);

        if(isOn == true)
        {
            quitPanelIsOn = true;
            InGame_PausePanel.SetActive(false);
            InGame_CreditPanel.SetActive(false);
            InGame_TutorialPanel.SetActive(false);
            Time.timeScale = 0;
        }
        else
        {
            quitPanelIsOn = false;
            Time.timeScale = 1;

        }
    }

    public void PopupCredit(bool isOn)
    {
        SoundManager.Instance.ButtonPressed();
        InGame_CreditPanel.SetActive(isOn);
    }

    public void PopupTutorial(bool isOn)
    {
        SoundManager.Instance.ButtonPressed();
        InGame_TutorialPanel.SetActive(isOn);
    }

    /// <summary>
    /// Round data is saved only while a round is in play; character data is always saved.
    /// </summary>
    public void QuitGame()
    {
        if(isPlaying == true)
        {
            DBManager.Instance.SaveGamePlayerData();
        }

        DBManager.Instance.SavePlayerChrData();
        Application.Quit();
    }
    public void SetSoundIcon()
    {



        if(SoundManager.SFXOn)
        {
            sfxbtn.sprite = sfxsprite[1];
        }

        else
        {
            sfxbtn.sprite = sfxsprite[0];
        }

        if(SoundManager.BGMOn)
        {
            bgmbtn.sprite = bgmsprite[1];
        }

        else
        {
            bgmbtn.sprite = bgmsprite[0];
        }
        

    }

    /// <summary>
    /// Shows the tutorial once and stores firstVisit = 1 in PlayerPrefs.
    /// </summary>
    public void CheckTutorial()
    {
        if(FirstVisit == true)
        {
            FirstVisit = false;
            PopupTutorial(true);
            PlayerPrefs.SetInt("firstVisit", 1);
        }
    }

    /// <summary>
    /// Only runs while AdmobCount is 0. Starting from 3, calls one to three count down to 0, the
    /// fourth shows the interstitial and refills to 3, so an ad plays every fourth game over.
    /// </summary>
    public void ShowInit()
    {
        if(AdmobCount ==0 )
        {
            if (AdmobInGameCount == 0)
            {
                ADSManager.Instance.ShowInterstitial();
                AdmobInGameCount = 3;
                Debug.Log("AdmobInGameCount refeel" + AdmobInGameCount);
            }

            else
            {
                AdmobInGameCount--;
                Debug.Log("AdmobInGameCount--" + AdmobInGameCount);
            }
        }
   
    }
}
