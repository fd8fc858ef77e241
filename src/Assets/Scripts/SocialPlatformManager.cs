/*
 * Wraps Play Games sign-in, leaderboard and achievements in one object that lives across scenes:
 * the first Awake keeps its object and sets the static Instance, and later copies destroy
 * themselves. Start activates the Play Games platform, starts sign-in if needed and fills the
 * Android achievement id table. Each load of the "Game" scene wires that scene's achievement and
 * ranking buttons to the show methods. Showing or scoring while signed out only starts sign-in;
 * achievement reports are simply skipped.
 */
using UnityEngine;
using System;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SocialPlatformManager : MonoBehaviour
{
    private static SocialPlatformManager SocialInstance { get { return Instance; } }
    public static SocialPlatformManager Instance;
    private static Action<bool> ql, qm;
    /// <summary>
    /// Static, so it survives scene loads and marks that the persistent copy already exists.
    /// </summary>
    private static bool created = false;

    public const string IOSLeaderBoard = "DJJelly_highscore";
    string AndroidLeaderBoard = "YOUR_LEADERBOARD_ID";

    /// <summary>
    /// Indexed by emblem number 0 to 18 in CheckAchivement; filled in Start.
    /// </summary>
    public string[] AndoridAchivementEmblem = new string[19];
    public string[] IOSAchivementEmblem = new string[19] { "score_1", "score_2", "score_3", "score_4", "score_5", "score_6", "score_7", "score_8", "score_9", "score_10", "score_11", "score_12", "score_13", "score_14", "score_15", "score_16", "score_17", "score_18", "score_19" };

    void Awake()
    {
        if (!created)
        {

            DontDestroyOnLoad(gameObject);
            created = true;
        }
        else
        {
            Destroy(gameObject);
            // Returning here keeps a duplicate from overwriting Instance.
            return;
        }

        Instance = GetComponent<SocialPlatformManager>();
    }

    // Use this for initialization
    void Start()
    {

        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
        // Activate makes Play Games the Social.Active implementation, so the Social calls below go
        // to Play Games.
        PlayGamesPlatform.Activate();
        PlayGamesPlatform.InitializeInstance(config);

        if (!Social.localUser.authenticated)
        {
            // The result is only logged; nothing retries here.
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("GPGS Login yesyes");
                }
                else
                {
                    Debug.Log("GPGS Login nonono");


                }

            });
        }


        AndoridAchivementEmblem[0] = "YOUR_ACHIEVEMENT_ID_0";
        AndoridAchivementEmblem[1] = "YOUR_ACHIEVEMENT_ID_1";
        AndoridAchivementEmblem[2] = "YOUR_ACHIEVEMENT_ID_2";
        AndoridAchivementEmblem[3] = "YOUR_ACHIEVEMENT_ID_3";
        AndoridAchivementEmblem[4] = "YOUR_ACHIEVEMENT_ID_4";
        AndoridAchivementEmblem[5] = "YOUR_ACHIEVEMENT_ID_5";
        AndoridAchivementEmblem[6] = "YOUR_ACHIEVEMENT_ID_6";
        AndoridAchivementEmblem[7] = "YOUR_ACHIEVEMENT_ID_7";
        AndoridAchivementEmblem[8] = "YOUR_ACHIEVEMENT_ID_8";
        AndoridAchivementEmblem[9] = "YOUR_ACHIEVEMENT_ID_9";
        AndoridAchivementEmblem[10] = "YOUR_ACHIEVEMENT_ID_10";
        AndoridAchivementEmblem[11] = "YOUR_ACHIEVEMENT_ID_11";
        AndoridAchivementEmblem[12] = "YOUR_ACHIEVEMENT_ID_12";
        AndoridAchivementEmblem[13] = "YOUR_ACHIEVEMENT_ID_13";
        AndoridAchivementEmblem[14] = "YOUR_ACHIEVEMENT_ID_14";
        AndoridAchivementEmblem[15] = "YOUR_ACHIEVEMENT_ID_15";
        AndoridAchivementEmblem[16] = "YOUR_ACHIEVEMENT_ID_16";
        AndoridAchivementEmblem[17] = "YOUR_ACHIEVEMENT_ID_17";
        AndoridAchivementEmblem[18] = "YOUR_ACHIEVEMENT_ID_18";

    }

    void OnLevelWasLoaded()
    {
        // Unity sends this after each scene load, and since the object persists it runs for every
        // later load. GameObject.Find only sees active objects, so both buttons must be active and
        // named exactly so.
        if (SceneManager.GetActiveScene().name.Equals("Game"))
        {
            GameObject.Find("AchivementBtn").gameObject.GetComponent<Button>().onClick.AddListener(() =>
            {
                ShowAchivements();
            });

            GameObject.Find("RankingBtn").gameObject.GetComponent<Button>().onClick.AddListener(() =>
            {
                ShowLeaderBoard();
            });

        }
    }

    public void CheckAchivement(int num)
    {
        // Progress 100 unlocks the achievement; num must be 0 to 18.
        ReportAchievementProgress(AndoridAchivementEmblem[num], 100f);

    }

    /// <summary>
    /// Completion callback for the sign-in started by the report and show methods; it only logs.
    /// </summary>
    void HandleAuthenticated(bool success)
    {
        if (success)
        {
            Debug.Log("**** Handle Authenticated Success" + success);
        }
        else
        {
            Debug.Log("**** Handle Authenticated FAILED" + success);
        }
    }

    public void ReportLeaderBoardScore(int score)
    {

        // Signed out, the score is not kept: sign-in starts and this score is dropped.
        if (Social.localUser.authenticated)
        {

            AndroidLeaderBoard = "YOUR_LEADERBOARD_ID";

            Social.ReportScore(score, AndroidLeaderBoard, HandleProgressReported);

        }
        else
        {
            Social.localUser.Authenticate(HandleAuthenticated);

        }
    }

    public void ReportAchievementProgress(string achievementId, double progress)
    {
        // Signed out, the report is skipped with no sign-in attempt; when signed in the completion
        // result is ignored.
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ReportProgress(achievementId, progress, (bool success) =>
            {
            });
        }
    }

    void HandleAchivementReported(bool success)
    {
        if (success)
        {
            Debug.Log("**** HandleAchivementReported Success" + success);
        }
        else
        {
            Debug.Log("**** HandleAchivementReported FAILED" + success);
        }
    }

    /// <summary>
    /// Completion callback for ReportScore in ReportLeaderBoardScore; it only logs.
    /// </summary>
    void HandleProgressReported(bool success)
    {
        if (success)
        {
            Debug.Log("**** HandleProgressReported Success" + success);
        }
        else
        {
            Debug.Log("**** HandleProgressReported FAILED" + success);
        }

    }

    public void ShowAchivements()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Social.localUser.Authenticate(HandleAuthenticated);
        }


    }

    public void ShowLeaderBoard()
    {

        if (Social.localUser.authenticated)
        {
            // Opens the leaderboard for the id held in AndroidLeaderBoard.
            PlayGamesPlatform.Instance.ShowLeaderboardUI(AndroidLeaderBoard);
        }
        else
        {
            Social.localUser.Authenticate(HandleAuthenticated);
        }
    }
}
