/*
 * Runs the player's jelly in the game scene: it moves across seven columns, pulls a run of
 * same-type balls down out of its column, and fires them back up to stack under the first blocking
 * ball. MobileShoot picks between the two coroutines by the getBall flag, and NewMove shifts the
 * player and any held balls. Both coroutines set GameManager.isWating while they run, which blocks
 * moving and shooting, write GridManager.grid directly, and hand off to GridManager for chain
 * reactions and clearing. CheckAndSetArrow refreshes the held-ball counter and the arrow after
 * each change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerController : MonoBehaviour
{

    public static PlayerController Instance;
    public static int currentTypeNum;
    /// <summary>
    /// Seven columns; the enum value is the column x, 0 to 6, as used by myNewXPos.
    /// </summary>
    private enum myLine { Line1, Line2, Line3, Line4, Line5, Line6, Line7 }
    myLine myline;

    /// <summary>
    /// True while holding balls ready to fire; MobileShoot uses it to choose shooting over
    /// collecting.
    /// </summary>
    public bool getBall;
    /// <summary>
    /// Scratch counter for CheckAndSetArrow, reset to 0 after each use.
    /// </summary>
    int arrowCount;
    bool isSwipe;
    bool isOverLine;

    public float ballShotSpd;

    Vector2 fingerStartPos = Vector2.zero;
    float minSwipeDist = 50.0f;

    /// <summary>
    /// Held balls, in the order collected from the bottom of the column up; ShootBall reverses it
    /// before firing.
    /// </summary>
    public List<Ball> currentBalls = new List<Ball>();
    /// <summary>
    /// GetBall waits until this reaches zero before releasing GameManager.isWating.
    /// </summary>
    public static int currentMovingObjCount;

    public GameObject joyPad;
    public TextMesh currentBallsTxt;
    public SoftObject playerSoftObj;
    public SoftSprite playerSoftsprite;
    public MeshRenderer playerMesh;
    public Material[] playerMaterials;
    public Texture2D[] playerTextures;
    public SpriteRenderer BG;
    public Sprite[] chrBGS;
    public int Upcolor;

    private static PlayerController PlayerInstance
    {
        get { return Instance; }
    }

    IEnumerator Start()
    {
        Instance = GetComponent<PlayerController>();
        // The look is applied once; the wobble loop below ends as soon as a check finds
        // GameManager.isPlaying false and is not restarted here.
        SetPlayerChrSetting();
		while (GameManager.isPlaying)
        {
            PlayerJellyAddForce();
            yield return new WaitForSeconds(0.5f);
        }

    }

    void Update()
    {
        // Shows the joypad whenever play is running and no collect or shoot is in progress.
        if (GameManager.isPlaying && !GameManager.isWating)
        {
            if (!GameManager.isWating)
            {
                if (!joyPad.activeInHierarchy)
                {
                    joyPad.SetActive(true);
                }
            }
            else
            {
                if (joyPad.activeInHierarchy)
                {
                    joyPad.SetActive(false);
                }
            }
        }
    }

    public void MobileShoot()
    {
        if (GameManager.isPlaying && !GameManager.isWating)
        {
            // Holding balls fires them; not holding with empty hands collects. If getBall is true
            // with no balls, or false with balls, the press does nothing.
            if (getBall)
            {
                if (currentBalls.Count != 0)
                {
                    StartCoroutine("ShootBall");
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (currentBalls.Count != 0)
                {
                    return;
                }
                StartCoroutine("GetBall");
            }

        }

    }

    public void NewMove(bool moveRight)
    {

       
        if (GameManager.isPlaying && !GameManager.isWating)
        {

            // Movement wraps: right from Line7 goes to column 0, left from column 0 goes to Line7
            // at x 6.
            if (moveRight) // moving right
            {
                if (!(myline == myLine.Line7))
                {
                    myline = myline + 1;
                    transform.position = myNewXPos((int)myline);
                }
                else
                {
                    myline = 0;
                    transform.position = myNewXPos(0);
                }
            }
            else // moving left
            {
                if (!((int)myline == 0))
                {
                    myline = myline - 1;
                    transform.position = myNewXPos((int)myline);
                }
                else
                {
                    myline = myLine.Line7;
                    transform.position = myNewXPos(6);
                }
            }


            // Held balls are moved with the player to (column, 0).
            if (currentBalls.Count != 0)
            {
                for (int a = 0; a < currentBalls.Count; a++)
                {
                    currentBalls[a].transform.position = myNewXPos((int)myline);
                }
            }
            SoundManager.Instance.PlayerMoveSound();
            // The arrow and counter are recalculated for the new column.
            CheckAndSetArrow();
            PlayerJellyAddForce();

        }



    }

    /// <summary>
    /// Scans the column upward from row 0, skipping empty cells, and takes each ball while it
    /// matches the type of the first one taken. From the bottom, empty, red, empty, red, blue takes
    /// both reds and stops at blue with getBall true. Reaching an empty top row ends the scan,
    /// setting getBall only if something was taken.
    /// </summary>
    IEnumerator GetBall()
    {

        if (GameManager.isPlaying && !GameManager.isWating)
        {
            GameManager.isWating = true;
            ArrowManager.Instance.SetOFF();
            PlayerJellyAddForce();

            int myLineNum = (int)myline;

            for (int i = 0; i < GridManager.gridHeight; i++)
            {

                if (GridManager.grid[myLineNum, i] != null)
                {
                    // A ball in the top row is never taken.
                    if (i < GridManager.gridHeight - 1)
                    {

                        if (currentBalls.Count != 0)
                        {
                            if (GridManager.grid[myLineNum, i].GetComponent<Ball>().mytype == currentBalls[0].mytype)
                            {
                                GetBalls(myLineNum, i, i);
                            }
                            else
                            {

                                getBall = true;
                                currentTypeNum = (int)currentBalls[0].mytype;
                                // Waits for moving objects to settle before unlocking input.
                                while (currentMovingObjCount != 0)
                                {
                                    yield return null;
                                }
                                CheckAndSetArrow();
                                GameManager.isWating = false;
                                yield break;
                            }
                        }
                        else
                        {

                            GetBalls(myLineNum, i, i);
                        }

                    }
                }
                else
                {
                    if (i == GridManager.gridHeight - 1)
                    {
                        if (currentBalls.Count != 0)
                        {
                            getBall = true;
                            currentTypeNum = (int)currentBalls[0].mytype;
                        }
                        CheckAndSetArrow();
                        while (currentMovingObjCount != 0)
                        {
                            yield return null;
                        }

                        GameManager.isWating = false;
                        yield break;
                    }
                }

            }

        }
    }

    /// <summary>
    /// Fires the held balls up the column until they meet the first occupied cell i, stacking ball
    /// j at row i - (j + 1) with 0.07 s between shots. Reversing first puts the last-collected,
    /// highest ball closest to the blocker, keeping the stack's order.
    /// </summary>
    IEnumerator ShootBall()
    {
        if (GameManager.isPlaying && !GameManager.isWating)
        {
            currentBalls.Reverse();
            int num = currentBalls.Count;
            GameManager.isWating = true;
            ArrowManager.Instance.SetOFF();
            PlayerJellyAddForce();
            int myLineNum = (int)myline;
            for (int i = 0; i < GridManager.gridHeight; i++)
            {

                if (GridManager.grid[myLineNum, i] != null)
                {

                    if (i <= GridManager.gridHeight - 1)
                    {
                        for (int j = 0; j < currentBalls.Count; j++)
                        {
                            num--;
                            ShootBalls(j, myLineNum, i - (j + 1), false);
                            currentBalls[j].SetLayer();
                            // Rows below 1 are over the line: a blocker at row 2 with three balls
                            // puts one at row 1 in the grid and the others, at rows 0 and -1, into
                            // GridManager's cluster list instead.
                            if ((i - (j + 1)) >= 1)
                            {
                                GridManager.grid[myLineNum, (i - (j + 1))] = currentBalls[j].transform;
                                isOverLine = false;
                            }
                            else // means over the line
                            {
                                isOverLine = true;
                                GridManager.clusterCount++;
                                GridManager.Instance.clusterballs.Add(currentBalls[j]);
                            }

                            // num counts shots left, so with three held balls the label reads x2,
                            // x1, then empty.
                            if (num > 0)
                            {
                                currentBallsTxt.text = "x" + num;
                            }
                            else
                            {
                                currentBallsTxt.text = string.Empty;
                            }
                            yield return new WaitForSeconds(0.07f);
                        }

                        // currentBalls[0] is the ball next to the blocker; its rounded position
                        // gives the grid cell and its type the match for the chain reaction.
                        GridManager.ChainReaction(Mathf.RoundToInt(currentBalls[0].transform.position.x), Mathf.RoundToInt(currentBalls[0].transform.position.y), (int)currentBalls[0].mytype);
                        currentBalls.Clear();
                        getBall = false;
                        GridManager.Instance.StartCoroutine("CheckAndDestroyBalls");
                        // Stopping by name ends this run at the next yield, so the scan does not
                        // continue past the first landing.
                        StopCoroutine("ShootBall");
                        yield return new WaitForFixedUpdate();
                    }
                }
                else
                {
                    if (i == GridManager.gridHeight - 1)
                    {
                        // The column is empty up to the top: balls stack downward from gridHeight
                        // - 2, e.g. rows 8, 7, 6 when gridHeight is 10, all placed in the grid
                        // with no over-the-line check.
                        for (int j = 0; j < currentBalls.Count; j++)
                        {
                            num--;
                            ShootBalls(j, myLineNum, (GridManager.gridHeight - 1) - (j + 1), false);
                            currentBalls[j].SetLayer();
                            GridManager.grid[myLineNum, (GridManager.gridHeight - 1) - (j + 1)] = currentBalls[j].transform;
                            if (num > 0)
                            {
                                currentBallsTxt.text = "x" + num;
                            }
                            else
                            {
                                currentBallsTxt.text = string.Empty;
                            }
                            yield return new WaitForSeconds(0.07f);
                        }

                        GridManager.ChainReaction(Mathf.RoundToInt(currentBalls[0].transform.position.x), Mathf.RoundToInt(currentBalls[0].transform.position.y), (int)currentBalls[0].mytype);
                        getBall = false;
                        Debug.Log("****************\t\t\t\t\t\tIT IS A ENDDED OFF WALL");
                        currentBalls.Clear();
                        GridManager.Instance.StartCoroutine("CheckAndDestroyBalls");
                        StopCoroutine("ShootBall");
                        yield return new WaitForFixedUpdate();
                    }
                }
            }


        }
    }

    /// <summary>
    /// Column to world position: the player row is y 0 and column n sits at x n.
    /// </summary>
    Vector2 myNewXPos(int num)
    {
        return new Vector2(num, 0);
    }

    /// <summary>
    /// Takes the ball at (x, y): disables its joint colliders until ShootBalls turns them back on,
    /// snaps it to the player at (x, 0) and empties the grid cell.
    /// </summary>
    void GetBalls(int x, int y, int count)
    {
        SoundManager.Instance.JellyGet();
        currentBalls.Add(GridManager.grid[x, y].gameObject.GetComponent<Ball>());
        SetOffJoints(currentBalls[currentBalls.Count - 1]);
        GridManager.Instance.ShakeWhenShootBall(currentBalls[currentBalls.Count - 1]);
        float dist = Vector2.Distance(GridManager.grid[x, y].gameObject.transform.position, new Vector2(x, 0));
        GridManager.grid[x, y].gameObject.transform.position = new Vector2(x, 0);
        GridManager.grid[x, y].gameObject.GetComponent<Ball>().ShootBallMoved(dist, true);
        GridManager.grid[x, y] = null;
    }

    void ShootBalls(int j, int myLineNum, int yPos, bool iscaught)
    {
        SoundManager.Instance.JellyShoot();
        // The travel distance is measured before the snap and passed to ShootBallMoved.
        float dist = Vector2.Distance(currentBalls[j].transform.position, new Vector2(myLineNum, yPos));
        currentBalls[j].transform.position = new Vector2(myLineNum, yPos);
        currentBalls[j].ShootBallMoved(dist, false);
        currentBalls[j].isCaught = iscaught;
        SetOnJoints(currentBalls[j]);
        if (currentBalls.Count > 0)
        {
            // The caller overwrites this label with the remaining count right after.
            currentBallsTxt.text = "x" + currentBalls.Count;
        }
        else
        {
            currentBallsTxt.text = string.Empty;
        }
    }

    public void CheckAndSetArrow()
    {

        if (currentBalls.Count > 0)
        {
            currentBallsTxt.text = "x" + currentBalls.Count;
        }
        else
        {
            currentBallsTxt.text = string.Empty;
        }


        // Counts empty cells in the current column for rows 1 through gridHeight - 2; with
        // gridHeight 10 and balls in rows 5 to 8 the arrow gets 4.
        int yPos = GridManager.gridHeight - 1;
        int xPos = (int)myline;

        for (int a = 1; a < yPos; a++)
        {
            if (GridManager.grid[xPos, a] == null)
            {
                arrowCount++;
            }
        }

        ArrowManager.Instance.SetArrow(arrowCount);
        arrowCount = 0;


    }

    void SetOffJoints(Ball ball)
    {
        for (int a = 0; a < ball.softObject.Joints.Count; a++)
        {
            ball.softObject.Joints[a].Collider.enabled = false;
        }
    }

    void SetOnJoints(Ball ball)
    {
        for (int a = 0; a < ball.softObject.Joints.Count; a++)
        {
            ball.softObject.Joints[a].Collider.enabled = true;
        }
    }

    public void PlayerJellyAddForce()
    {
        for (int a = 0; a < playerSoftObj.Joints.Count; a++)
        {
            // Joint a gets GameManager.vec[a], so vec needs an entry for every joint.
            playerSoftObj.Joints[a].Rigidbody2D.AddForce(GameManager.vec[a], ForceMode2D.Impulse);
        }
    }
    public void SetPlayerJoint(bool isOn)
    {
        for (int a = 0; a < playerSoftObj.Joints.Count; a++)
        {
            playerSoftObj.Joints[a].Collider.enabled = isOn;
        }
    }
    public void SetPlayerStartInit()
    {

        // Line4 is column 3, matching the (3, 0) start position.
        myline = myLine.Line4;
        transform.position = new Vector2(3, 0);
        SetPlayerJoint(true);


    }
    public void SetPlayerDead()
    {

        // Removes the held balls' objects and hides the arrow.
        for (int a = 0; a < currentBalls.Count; a++)
        {
            Destroy(currentBalls[a].gameObject);
        }

        ArrowManager.Instance.SetOFF();
    }
    public void SetRespawnInit()
    {



        CheckAndSetArrow();
    }


    void SetPlayerChrSetting()
    {
        // CharacterNum indexes three parallel arrays, so each needs an entry for every character.
        playerMesh.material = playerMaterials[GameManager.CharacterNum];
        playerSoftsprite.Sprite = playerTextures[GameManager.CharacterNum];
        BG.sprite = chrBGS[GameManager.CharacterNum];
        PlayerJellyAddForce();
    }
}
