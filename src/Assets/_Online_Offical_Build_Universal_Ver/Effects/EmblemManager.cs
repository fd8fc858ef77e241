/*
 * Tracks score-threshold emblems in the game scene. Init blacks out every emblem sprite and loads
 * earned flags from DBManager.emblemjson into GameManager.GotEmblems. SetSavedEmblem replays
 * earlier unlocks up to the saved maxemblemcount, and CheckEmblem, called from
 * GameScoreText.GetScore after each score gain, unlocks the next emblem once GameManager.Score
 * reaches its threshold. Unlocks advance strictly in index order through currentLevel, and
 * GotNewEmblem does the marking, recolouring, speech bubble, achievement report and particles.
 */
using UnityEngine;
using Boomlagoon.JSON;

public class EmblemManager : MonoBehaviour
{
    public static EmblemManager Instance;
    public SpriteRenderer[] Emblems;
    public SpriteRenderer[] SpeakObjs;
    /// <summary>
    /// Score threshold for each emblem index, read as emblemReferenceLine[currentLevel], so it
    /// needs at least as many entries as Emblems.
    /// </summary>
    public int[] emblemReferenceLine;





    private static EmblemManager EmblemInstance
    {
        get
        {
            return Instance;
        }
    }

    /// <summary>
    /// Per-emblem unlocked flags for the current scene; Init replaces this array with one sized to
    /// Emblems, all false.
    /// </summary>
    public static bool[] levelperAmblem = new bool[20];
    public static JSONObject emblemJson = new JSONObject();

    /// <summary>
    /// Index of the next emblem that can unlock; it only grows, by one per unlock.
    /// </summary>
    int currentLevel;

    /// <summary>
    /// White at 222/255 alpha; unlocked emblems get this colour while locked ones stay black.
    /// </summary>
    Color idleColor = new Color (1f, 1f, 1f, 222f / 255f);

    void Awake()
    {
        Instance = GetComponent<EmblemManager>();

        Init();
    }
    public static int maxEmblemCount = 0;
    // Use this for initialization
    public void Init()
    {

        levelperAmblem = new bool[Emblems.Length];

        GameManager.GotEmblems = new bool[Emblems.Length];

        for (int i = 0; i < Emblems.Length; i++)
        {
            levelperAmblem[i] = false;

            Emblems[i].color = Color.black;
            // Earned state is read from keys "emblem0", "emblem1", …, the same keys
            // GameManager.SaveEmblem writes.
            GameManager.GotEmblems[i] = DBManager.emblemjson.GetBoolean("emblem" + i);
        }

        maxEmblemCount = 0;
        currentLevel = 0;
 

    }

    


    public void SetSavedEmblem()
    {
    

        if (DBManager.data[0].savedemblemdatas != null)
        {
            DBManager.emptyJson = JSONObject.Parse(DBManager.data[0].savedemblemdatas.ToString());
        }

        else
        {
            // With no saved data, seeds 20 "ingameemblem" keys as false before resetting and
            // saving player data.
            for (int i = 0; i < 20; i++)
            {
                DBManager.emptyJson.Add("ingameemblem" + i, false);
            }

            DBManager.Instance.ResetAndSaveGamePlayerData();
        }

        maxEmblemCount = DBManager.data[0].maxemblemcount;

        currentLevel = 0;

        // Each pass unlocks at most one emblem. With maxEmblemCount 3, thresholds 100, 500 and
        // 900, and Score 600, passes one and two unlock emblems 0 and 1, and the third pass finds
        // 600 < 900 and does nothing.
        for (int i = 0; i < maxEmblemCount; i++)
        {
            if (currentLevel <= levelperAmblem.Length - 1)
            {
                if (levelperAmblem[currentLevel] == false)
                {


                    if (currentLevel <= Emblems.Length - 1)
                    {


                        if (GameManager.Score >= emblemReferenceLine[currentLevel])
                        {


                            GotNewEmblem(currentLevel);

                            currentLevel++;
                        }
                    }
                }
            }

        }
        // One sound covers the whole replay because firstIn is still true, so GotNewEmblem stays
        // silent during it; clearing firstIn lets later unlocks play their own sound.
        SoundManager.Instance.GetEmblem();
        firstIn = false;
    }

    bool firstIn = true;

    /// <summary>
    /// Unlocks at most one emblem per call, so a score jump past two thresholds unlocks the second
    /// on the next call. Unlike the replay, it also counts the unlock in maxEmblemCount.
    /// </summary>
    public void CheckEmblem()
    {
   
        if (currentLevel <= levelperAmblem.Length - 1)
        {
            if (levelperAmblem[currentLevel] == false)
            {


                if (currentLevel <= Emblems.Length-1)
                {


                    if (GameManager.Score >= emblemReferenceLine[currentLevel])
                    {


                        GotNewEmblem(currentLevel);

                        currentLevel++;

                        maxEmblemCount++;
                    }
                }
            }
        }
    }

    public void GotNewEmblem(int num)
    {
        if (num <= GameManager.GotEmblems.Length)
        {
            if (GameManager.GotEmblems[num] == false)
            {
                GameManager.GotEmblems[num] = true;
            }


            if (!firstIn)
            {
                SoundManager.Instance.GetEmblem();

            }

            levelperAmblem[num] = true;
            Emblems[num].color = idleColor;
            SpeakOn(num);
            // Achievement index is num - 1, so emblem 0 reports no achievement.
            if (num > 0)
            {
                SocialPlatformManager.Instance.CheckAchivement(num - 1);
            }



            ParticleManager.Instance.GotNewEmblems(Emblems[num].gameObject.transform.position);
        }
        else { return; }


    }

    /// <summary>
    /// Rebuilds the static emblemJson from scratch with "ingameemblem"+i keys, so stale entries
    /// don't survive.
    /// </summary>
    public void SaveEmbelmData()
    {
        emblemJson.Clear();

        for(int i = 0; i< levelperAmblem.Length; i++)
        {
            emblemJson.Add("ingameemblem"+i, levelperAmblem[i]);
        }
    }

    /// <summary>
    /// Shows only SpeakObjs[num] and hides the rest; an out-of-range num hides them all.
    /// </summary>
    public void SpeakOn(int num)
    {

        if (num < SpeakObjs.Length)
        {
            for (int i = 0; i < SpeakObjs.Length; i++)
            {
                if (i != num)
                {
                    SpeakObjs[i].gameObject.SetActive(false);

                }

                else
                {
                    SpeakObjs[i].gameObject.SetActive(true);

                }
            }
        }
        else
        {
            for (int i = 0; i < SpeakObjs.Length; i++)
            {
                SpeakObjs[i].gameObject.SetActive(false);
            }
        }
    }
}
