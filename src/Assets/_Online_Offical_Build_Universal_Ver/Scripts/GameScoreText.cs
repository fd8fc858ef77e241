/*
 * Drives the in-game score and combo texts. GetScore adds ten times the given points to
 * GameManager.Score, raises HighScore and the TOP text, pulses the score text, and then lets
 * EmblemManager check for an unlock. GetCombo restarts the combo pop-up, and SetOffComTxt fades it
 * out after 0.5 s.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GameScoreText : MonoBehaviour
{
    public static GameScoreText Instance;

    public Text txtObj;

    public Text comTxt;

    public Color[] colors;

    Color nowCor;

    void Awake()
    {
        Instance = GetComponent<GameScoreText>();
        txtObj = GameObject.Find("Score Text").GetComponent<Text>();
        comTxt = GameObject.Find("ComboText").GetComponent<Text>();

        GameManager.Score = 0;

    }
    
    /// <summary>
    /// One array reused for every combo; each GetCombo overwrites it before restarting the
    /// coroutine.
    /// </summary>
    int[] comboParams = new int[3];
    public void GetScore(int Score)
    {
        StartCoroutine(GetScoreCorountine(Score));

        // StartCoroutine runs the coroutine up to its first yield, so Score already includes the
        // new points when the emblem check runs.
        EmblemManager.Instance.CheckEmblem();

    }

    public void GetCombo(int ComNum, int ComCount,int colorNum)
    {

        // StopCoroutine by name only stops coroutines started by name, which is why the combo
        // coroutines use strings.
        StopCoroutine("FloatingComboText");
        StopCoroutine("SetOffComTxtCoroutine");
        comboParams[0] = ComNum;
        comboParams[1] = ComCount;
        comboParams[2] = colorNum;
        comTxt.color = ColorReturn(colorNum);
        StartCoroutine("FloatingComboText", comboParams);
    }

    public IEnumerator GetScoreCorountine(int Score)
    {

        float t = 0;
        // For example, 7 points adds 70.
        GameManager.Score += Score*10;

        if(GameManager.Score >= GameManager.HighScore)
        {
            GameManager.HighScore = GameManager.Score;
            GameManager.Instance.TOPText.text ="TOP\n"+ GameManager.HighScore;
        }

        while(t< 1)
        {
            // Scale eases from 1.5 back to 1 in about 1/7 s.
            t += Time.deltaTime *7;
            txtObj.gameObject.transform.localScale  = Vector2.Lerp(new Vector2(1.5f,1.5f), Vector2.one, t);
            txtObj.text = GameManager.Score.ToString();
            yield return null;
        }

    }

    public IEnumerator FloatingComboText(int[] combo)
    {
        comTxt.enabled = true; 
        float t = 0;


        while (t< 1)
        {
            t += Time.deltaTime *10;

            comTxt.gameObject.transform.localScale = Vector2.Lerp(new Vector2(1.5f, 1.5f), Vector2.one, t);
            comTxt.text = string.Format("{0} Combo\nx\n{1} Jelly", combo[0], combo[1]);
            yield return null;
        }



        
    }

    public void SetOffComTxt()
    {
        StartCoroutine("SetOffComTxtCoroutine");
    }

    public IEnumerator SetOffComTxtCoroutine()
    {
        yield return new WaitForSeconds(0.5f);
        float t = 0;

        while (t < 1)
        {

            t += Time.deltaTime * 5;
            // Lerps from the current colour each frame, so the fade speeds up and reaches clear
            // when t hits 1, after about 0.2 s.
            comTxt.color = Color.Lerp(comTxt.color, Color.clear, t);
            yield return null;
        }
    }

    /// <summary>
    /// num must be a valid index into colors.
    /// </summary>
    public Color ColorReturn(int num)
    {
        return colors[num];
    }
}
