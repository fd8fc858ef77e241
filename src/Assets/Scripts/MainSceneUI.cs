/*
 * Drives the main menu: it spawns the chosen character, lights up unlocked dancers, and handles
 * character choice, the quit and rating panels and scene changes. The shared state is
 * currentChrObj, the one character on screen, which is destroyed whenever a panel covers it and
 * respawned by SetMainChr when the panel closes. GameManager.CharacterNum picks its prefab from
 * mainChrs. Awake publishes Instance and picks one of two buttons; Start then spawns the
 * character, sets up dancers and may show the rating panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using SimpleSQL;

public class MainSceneUI : MonoBehaviour
{
    public static MainSceneUI Instance;

    public const string IOSURL = "https://appstore.example/app/id0000000000";
    public const string ANDROIDURL = "https://playstore.example/details?id=com.example.djjelly";
    public const string FBURL = "https://social.example/djjelly-studio";

    public Button JoinGameUI;
    public Button ChangeCharacterUI;
    public Button[] ChangeCharacterUIButtons;
    public Image[] CharacterUIButtonsImg;
    public Image checkImg;
    public GameObject loadingPanel;
    public GameObject CharacterPanel;
    public GameObject ratingPanel;
    public GameObject quitPanel;
    public Transform[] mainChrs;
    public Image[] mainDancers;
    public Text CountTxt;

    [HideInInspector]
    public GameObject currentChrObj;
    public GameObject[] fbOrrate;
    /// <summary>
    /// Toggled only in ShowQuitPanel, so Escape alternates between opening and closing the quit
    /// panel.
    /// </summary>
    bool quitPanelIsOn;
    public bool ratingPanelIsOn;

    Vector3 spawnPos = new Vector3(-0.9f, 4.8f, 0);



    private static MainSceneUI MainUIInstance
    {
        get { return Instance; }
    }

    void Awake()
    {
        Instance = GetComponent<MainSceneUI>();
        SetFBorRating();

    }
    // Use this for initialization
    void Start()
    {
        SetMainChr();
        MainDancerSetting();
        ShowPleaseRating();
    }

    void Update()
    {
        // Unity reports the Android back button as Escape, so back also toggles the quit panel.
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

    public void CharacterChoosePopup(bool isOn)
    {
        SoundManager.Instance.ButtonPressed();
        CharacterPanel.gameObject.SetActive(isOn);

        // The character exists only while the panel is closed: opening destroys it, closing spawns
        // it again from CharacterNum.
        if (isOn) // SET OFF CHR
        {
            Destroy(currentChrObj.gameObject);
        }
        else // SET MAIN CHR
        {

            SetMainChr();
        }

    }

    /// <summary>
    /// Marks the current choice: with CharacterNum 2 and four buttons, button 2 turns gray, is
    /// disabled and gets the check image at its local origin, while buttons 0, 1 and 3 stay white
    /// and clickable.
    /// </summary>
    public void SetSelectedChr()
    {
        int num = GameManager.CharacterNum;
        for (int a = 0; a < ChangeCharacterUIButtons.Length; a++)
        {

            if (a == num)
            {
                CharacterUIButtonsImg[a].color = Color.gray;
                checkImg.transform.parent = CharacterUIButtonsImg[a].transform;
                checkImg.transform.localPosition = Vector2.zero;
                ChangeCharacterUIButtons[a].enabled = false;
            }
            else
            {
                CharacterUIButtonsImg[a].color = Color.white;
                ChangeCharacterUIButtons[a].enabled = true;
            }
        }
    }



    public void ChangeScene(string SceneName)
    {

        StartCoroutine(ChangeSceneCoroutine(SceneName));
    }

    IEnumerator ChangeSceneCoroutine(string SceneName)
    {

        SoundManager.Instance.ButtonPressed();

        // The loading panel and character removal happen before the load starts; the coroutine
        // then yields each frame until the new scene is done.
        loadingPanel.gameObject.SetActive(true);
        Destroy(currentChrObj.gameObject);
        AsyncOperation async = SceneManager.LoadSceneAsync(SceneName);

        while (!async.isDone)
        {

            yield return true;
        }

    }

    public void SetMainChr()
    {
        // Either branch ends with one fresh instance from chrs(); an existing one is destroyed
        // first.
        if (currentChrObj == null)
        {
            currentChrObj = Instantiate(chrs().gameObject, spawnPos, Quaternion.identity);
        }
        else
        {
            Destroy(currentChrObj.gameObject);
            currentChrObj = Instantiate(chrs().gameObject, spawnPos, Quaternion.identity);
        }
        Debug.Log("IT SPAWNED");
    }

    public void ChangeChr(int num)
    {
        if (currentChrObj != null)
        {
            Destroy(currentChrObj.gameObject);
        }
        // CharacterNum is updated before SetMainChr reads it through chrs() and before the save
        // call.
        GameManager.CharacterNum = num;
        SetMainChr();

        DBManager.Instance.SavePlayerChrData();
    }

    public Transform chrs()
    {
        return mainChrs[GameManager.CharacterNum];
    }

    public void GoRating()
    {
        SoundManager.Instance.ButtonPressed();
        Application.OpenURL(ANDROIDURL);
    }

    public void GoFB()
    {
        SoundManager.Instance.ButtonPressed();
        Application.OpenURL(FBURL);

    }

    public void SetFBorRating()
    {
        // The int overload of Random.Range excludes the upper bound, so temp is 0 or 1 with even
        // odds.
        int temp = UnityEngine.Random.Range(0, 2);
        if (temp == 0)
        {
            fbOrrate[0].SetActive(true);
            fbOrrate[1].SetActive(false);
        }
        else if (temp == 1)
        {
            fbOrrate[1].SetActive(true);
            fbOrrate[0].SetActive(false);
        }

    }

    void MainDancerSetting()
    {
        // Dancer a is on when the "emblem" + a flag is true in DBManager.emblemjson, and dancer 0
        // is forced on; with emblems 3 and 7 also set, three dancers bounce and CountTxt reads
        // "3/20".
        bool[] dancerBool = new bool[20];
        int count = 0;

        for (int a = 0; a < dancerBool.Length; a++)
        {
            dancerBool[a] = DBManager.emblemjson.GetBoolean("emblem" + a);
        }

        dancerBool[0] = true;

        for (int a = 0; a < dancerBool.Length; a++)
        {
            if (dancerBool[a])
            {
                mainDancers[a].enabled = true;
                count++;
                mainDancers[a].gameObject.GetComponent<DancerBounce>().StartBounce();
            }
            else
            {
                mainDancers[a].enabled = false;
            }
        }

        CountTxt.text = count + "/20";

    }

    public void ShowPleaseRating()
    {
        // Shows only when AdmobCount is 0, DBManager.GameToMain is true and
        // GameManager.AlreadyRated is false; setting AlreadyRated keeps it from showing again
        // while that flag stays set.
        if (GameManager.AdmobCount == 0)
        {
            if (DBManager.GameToMain)
            {
                if (!GameManager.AlreadyRated)
                {

                    ratingPanelIsOn = true;
                    ratingPanel.SetActive(true);
                    GameManager.AlreadyRated = true;
                    PlayerPrefs.SetInt("AlreadyRated", 0);
                    // While the panel is up the character is removed; if there was none, one is
                    // spawned instead.
                    if (currentChrObj != null)
                    {
                        Destroy(currentChrObj.gameObject);
                    }
                    else
                    {
                        SetMainChr();
                    }


                }
            }

        }
    }

    /// <summary>
    /// Clears only the flag; it does not hide ratingPanel or spawn a character.
    /// </summary>
    public void SetOffRatingPanel()
    {
        ratingPanelIsOn = false;
    }

    public void ShowQuitPanel(bool isOn)
    {
        // Every open or close saves the character choice through DBManager.
        SoundManager.Instance.ButtonPressed();
        DBManager.Instance.SavePlayerChrData();
        quitPanel.SetActive(isOn);
        if (isOn)
        {
            CharacterPanel.gameObject.SetActive(false);
            ratingPanel.gameObject.SetActive(false);
            if (currentChrObj != null)
            {
                Destroy(currentChrObj.gameObject);
            }
            quitPanelIsOn = true;
        }
        else
        {
            // While the cross-marketing flag is set the respawn is skipped; SetOffObject.OFfff
            // later spawns the character and clears that flag.
            if (!CrossMarketingManager.crossmarketingOn)
            {
                SetMainChr();
            }

            quitPanelIsOn = false;
        }
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
