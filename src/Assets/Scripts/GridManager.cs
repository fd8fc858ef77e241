/*
 * Keeps the jelly-ball board as a static column-by-row array of transforms plus two parallel lists
 * of live balls, and drives each turn from spawning through matching, popping, cascading and
 * saving. A new game fills rows downward from maxTop, while a saved game is rebuilt from JSON held
 * in DBManager and then given one new line. The public static ChainReaction flood fill gathers
 * same-type neighbours into clusterballs and clusterCount; CheckAndDestroyBalls pops groups of
 * three or more, compacts the affected columns, and re-runs the fill from every ball that moved
 * until nothing has moved. Groups of six or more leave an item ball, and the ITEM_ methods pop a
 * row, a column or a colour. A turn ends by saving and pushing every column down one row with a
 * new line at maxTop.
 */
using Boomlagoon.JSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class GridManager : MonoBehaviour
{

    /// <summary>
    /// Bounds and counts set in the inspector: maxLeft and maxRight are border columns the flood
    /// fill never enters, maxTop is the row new lines spawn on, howManyLineToSpawn is the row count
    /// of a fresh board, and howManyToKillWhenRespawn is the highest row RespawnInit clears.
    /// </summary>
    public int maxTop, maxLeft, maxRight, maxBottom, howManyLineToSpawn, howManyToKillWhenRespawn;
    /// <summary>
    /// Set in Awake; the static ChainReaction and CRHelper reach the bounds and clusterballs
    /// through it, so they need this component alive.
    /// </summary>
    public static GridManager Instance;

    /// <summary>
    /// Live balls, parallel to spawnedBallsBallScripts: every add and remove touches both lists
    /// together, so index i names the same ball in each, and loops bounded by spawnedBalls.Count
    /// index the script list.
    /// </summary>
    public List<GameObject> spawnedBalls = new List<GameObject>();
    public List<Ball> spawnedBallsBallScripts = new List<Ball>();
    /// <summary>
    /// Balls gathered by the current flood fill, in the order found; its last entry marks where an
    /// item ball appears for a large group.
    /// </summary>
    public List<Ball> clusterballs = new List<Ball>();

    /// <summary>
    /// Scratch list used by resetDestoryedLine to hold one column's balls, bottom row first.
    /// </summary>
    public List<GameObject> resetedObjList = new List<GameObject>();
    /// <summary>
    /// Balls that column compaction shifted; CheckAndDestroyBalls reseeds the flood fill from each
    /// of them to find cascade matches.
    /// </summary>
    public List<GameObject> movedObjects = new List<GameObject>();
    /// <summary>
    /// One flag per column marking it for compaction. Static fields are initialized before instance
    /// fields, so this gets gridWidth = 7 even though it is declared below. Only SpawnNewBallLine
    /// clears the flags.
    /// </summary>
    bool[] shouldResetLines = new bool[gridWidth];

    public static int gridWidth = 7;
    public static int gridHeight = 15;
    /// <summary>
    /// Indexed [column, row]. Being static, it outlives this component, which is why StartSetting
    /// empties it before spawning.
    /// </summary>
    public static Transform[,] grid = new Transform[gridWidth, gridHeight];
    private static GridManager gridInstance
    {
        get { return Instance; }
    }

    [Serializable]
    public class items
    {
        public Transform[] itemList;
    }
    /// <summary>
    /// Plain ball prefabs indexed by type number; returnRanBall draws from the first
    /// GameManager.maxBallType() of them, and saved data indexes them by its stored type.
    /// </summary>
    public Transform[] _ballPrefabs;
    public items[] _ballitemList;

    public Transform ballParent;
    /// <summary>
    /// Position and type of the last ball added to a group of minItemSpawnCount or more, read
    /// before sorting so SpawnItem can place the item there after the group is popped.
    /// </summary>
    private int newitemSpawnPosX;
    private int newitemSpawnPosY;
    private int newItemType;

    /// <summary>
    /// Size of the group found by the latest flood fill. The starting ball counts only when a
    /// neighbour's recursion comes back to it, so a lone ball gives 0 and a pair gives 2, and the
    /// &gt;= 3 tests match true group size.
    /// </summary>
    public static int clusterCount = 0;
    public static bool popOk = false;

    /// <summary>
    /// Scratch reference reused by the spawn, item and shake methods; it holds whatever ball was
    /// touched last.
    /// </summary>
    private Ball itemball;
    /// <summary>
    /// Balls collected by an ITEM_ method, cleared at the end of each call.
    /// </summary>
    private List<Ball> itemballs = new List<Ball>();
    private Ball testItemBall;
    /// <summary>
    /// Combo counter: rises by one per popped ball and is shown through GetCombo; reset at the
    /// start of each cascade round.
    /// </summary>
    int ComNum;
    /// <summary>
    /// Group size at which an item ball appears; ReturnItemCountNum maps 6, 7 and 8 or more to
    /// tiers 0, 1 and 2.
    /// </summary>
    int minItemSpawnCount = 6;
    /// <summary>
    /// Score multiplier: 1 for the group popped directly, then raised by one for each cascade group
    /// within the same CheckAndDestroyBalls run.
    /// </summary>
    int bonusMultiple = 1;
    int score = 10;

    private void Awake()
    {
        // Awake runs before any Start, so Instance is set before StartSetting or the static flood
        // fill needs it.
        Instance = GetComponent<GridManager>();
    }

    void Start()
    {
        // The board is marked not playing and waiting until StartSetting or the saved-game
        // coroutine has finished building it.
        GameManager.isPlaying = false;
        GameManager.isWating = true;

        StartCoroutine(StartSetting());
    }
    IEnumerator StartSetting()
    {
        GameManager.Instance.TOPText.text = "TOP\n" + GameManager.HighScore;
        // The static grid can still hold transforms from an earlier scene, so it is emptied before
        // anything spawns.
        ClearGrid();
        // A stored value of 0 means no saved board; any other value restores one.
        GameManager.ihavesavedData = ihavesaveddata(DBManager.data[0].ihavesaveddata);
        GameManager.Instance.CheckTutorial();
        yield return new WaitForSeconds(0.5f);
        if (!GameManager.ihavesavedData)
        {
            // Fills howManyLineToSpawn rows from maxTop downward, one ball every 0.05 s; with 3
            // rows of 7 columns that is 21 balls over about 1.05 s.
            for (int l = 0; l < howManyLineToSpawn; l++)
            {
                for (int w = 0; w < gridWidth; w++)
                {
                    SpawnBall(w, maxTop - l, returnRanBall().gameObject);
                    yield return new WaitForSeconds(0.05f);
                }
            }
            SoundManager.Instance.Gooou();
            EmblemManager.Instance.SetSavedEmblem();
            GameManager.GameStart();
            GameManager.isPlaying = true;
            GameManager.isWating = false;

        }
        else
        {
            // The saved path sets the playing flags itself at the end of
            // SetSavedBallDatasCoroutine.
            SetSavedBallDatas();
        }

    }
    /// <summary>
    /// Does nothing when the cell is occupied. The ball's line is its column cast to Ball.myLine,
    /// and it is registered in the grid and in both parallel lists.
    /// </summary>
    void SpawnBall(int x, int y, GameObject ball)
    {

        if (grid[x, y] == null)
        {
            var clone = Instantiate(ball, new Vector2(x, y), Quaternion.identity);
            itemball = clone.gameObject.GetComponent<Ball>();
            clone.transform.parent = ballParent;
            itemball.myline = (Ball.myLine)x;
            itemball.Initialized();
            grid[x, y] = clone.transform;
            spawnedBalls.Add(clone.gameObject);
            spawnedBallsBallScripts.Add(clone.gameObject.GetComponent<Ball>());
        }

    }
    /// <summary>
    /// Same as SpawnBall but drops any saved ball on row 1 or below, so a restored board never
    /// starts with balls in rows 0 and 1.
    /// </summary>
    void SpawnSavedBall(int x, int y, GameObject ball)
    {
        if (y > 1)
        {
            if (grid[x, y] == null)
            {
                var clone = Instantiate(ball, new Vector2(x, y), Quaternion.identity);
                itemball = clone.gameObject.GetComponent<Ball>();
                clone.transform.parent = ballParent;
                itemball.myline = (Ball.myLine)x;
                itemball.Initialized();
                grid[x, y] = clone.transform;
                spawnedBalls.Add(clone.gameObject);
                spawnedBallsBallScripts.Add(clone.gameObject.GetComponent<Ball>());
            }
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Here y runs over columns and x over rows. Each column is walked from row 0 upward and every
    /// occupied cell is moved down one row, both its transform and its grid slot. Finding a ball in
    /// row 1 while isPlaying ends the game through GameManager.GameFinished.
    /// </summary>
    public void SpawnNewBallLine()
    {
        for (int y = 0; y < gridWidth; y++)
        {
            for (int x = 0; x < gridHeight; x++)
            {

                if (grid[y, x] != null)
                {
                    if (x == 1 && GameManager.isPlaying)
                    {
                        GameManager.GameFinished();
                    }
                    grid[y, x].gameObject.transform.position = new Vector2(y, x - 1);
                    grid[y, x - 1] = grid[y, x].gameObject.transform;
                }

            }

        }

        // A new ball of random type goes into row maxTop of every column without checking whether
        // the cell is free.
        for (int i = 0; i < gridWidth; i++)
        {
            var clone = Instantiate(returnRanBall().gameObject, new Vector2(i, maxTop), Quaternion.identity);
            itemball = clone.gameObject.GetComponent<Ball>();
            clone.transform.parent = ballParent;
            itemball.myline = (Ball.myLine)i;
            itemball.Initialized();
            grid[i, maxTop] = clone.transform;
            spawnedBalls.Add(clone);
            spawnedBallsBallScripts.Add(clone.gameObject.GetComponent<Ball>());

        }
        // Column flags are cleared here, once per turn, rather than after each compaction.
        for (int i = 0; i < shouldResetLines.Length; i++)
        {
            shouldResetLines[i] = false;
        }
        SoundManager.Instance.JellySpawn();

        for (int j = 0; j < spawnedBalls.Count; j++)
        {
            itemball = spawnedBallsBallScripts[j];
            if (!itemball.isCaught)
            {
                itemball.SetLayer();
                float dist = Vector2.Distance(new Vector2(spawnedBalls[j].transform.position.x, spawnedBalls[j].transform.position.y - 1), new Vector2(itemball.currentXPos, itemball.currentYPos));
                itemball.LineUpBalls(dist, true);
            }

        }

    }
    /// <summary>
    /// Only forgets the transforms; the balls and both lists are left as they are.
    /// </summary>
    public void ClearGrid()
    {
        for (int x = 0; x < gridWidth; x++)
        {
            for (int y = 0; y < gridHeight; y++)
            {
                grid[x, y] = null;
            }
        }
    }
    /// <summary>
    /// Destroys every listed ball's GameObject but leaves spawnedBalls, spawnedBallsBallScripts and
    /// grid holding the old entries.
    /// </summary>
    public void DestroryAllBalls()
    {
        for (int i = 0; i < spawnedBalls.Count; i++)
        {
            Destroy(spawnedBalls[i].gameObject);
        }
    }


    /// <summary>
    /// Flood fill step: probes the neighbours of (x, y) through CRHelper, which recurses back here
    /// for each match. Interior rows probe up, left, right, down; row 0 leaves out down; column
    /// maxLeft + 1 leaves out left and column maxRight leaves out right. Trace for type-t balls at
    /// (2,5), (3,5) and (4,5), none on a border, starting at (3,5): (2,5) matches for 1, its probe
    /// returns to (3,5) for 2, whose probe reaches (4,5) for 3, so clusterCount ends at 3.
    /// </summary>
    public static void ChainReaction(int x, int y, int typeNum)
    {

        if (x >= Instance.maxLeft + 1 || x <= Instance.maxRight)
        {
            if (!(y <= Instance.maxTop && y > 0))
            {
                if (y == Instance.maxTop)
                {
                    Debug.Log("maxtop");
                    if (x != Instance.maxLeft + 1 && x != Instance.maxRight)
                    {
                        CRHelper(x - 1, y, typeNum);
                        CRHelper(x + 1, y, typeNum);
                        CRHelper(x, y - 1, typeNum);
                    }
                    else if (x == Instance.maxLeft + 1)
                    {
                        CRHelper(x + 1, y, typeNum);
                        CRHelper(x, y - 1, typeNum);
                    }
                    else if (x == Instance.maxRight)
                    {
                        CRHelper(x - 1, y, typeNum);
                        CRHelper(x, y - 1, typeNum);
                    }
                }
                else if (y == 0)
                {
                    Debug.Log("maxbottom");
                    if (x != Instance.maxLeft + 1 && x != Instance.maxRight)
                    {
                        CRHelper(x, y + 1, typeNum);
                        CRHelper(x - 1, y, typeNum);
                        CRHelper(x + 1, y, typeNum);
                    }
                    else if (x == Instance.maxLeft + 1)
                    {
                        CRHelper(x, y + 1, typeNum);
                        CRHelper(x + 1, y, typeNum);
                    }
                    else if (x == Instance.maxRight)
                    {
                        CRHelper(x, y + 1, typeNum);
                        CRHelper(x - 1, y, typeNum);
                    }
                }


            }
            else
            {
                if (x != Instance.maxLeft + 1 && x != Instance.maxRight)
                {
                    CRHelper(x, y + 1, typeNum);
                    CRHelper(x - 1, y, typeNum);
                    CRHelper(x + 1, y, typeNum);
                    CRHelper(x, y - 1, typeNum);
                }
                else if (x == Instance.maxLeft + 1)
                {
                    CRHelper(x, y + 1, typeNum);
                    CRHelper(x + 1, y, typeNum);
                    CRHelper(x, y - 1, typeNum);
                }
                else if (x == Instance.maxRight)
                {
                    CRHelper(x, y + 1, typeNum);
                    CRHelper(x - 1, y, typeNum);
                    CRHelper(x, y - 1, typeNum);
                }
            }

        }

    }

    /// <summary>
    /// Rejects the columns maxLeft and maxRight, rows 0 and gridHeight - 1, and empty cells. A ball
    /// joins only if isChecked is false and its type number equals typeNum; setting isChecked
    /// before recursing stops the fill from revisiting cells and looping forever. Each match also
    /// gets AddJellyForce and a place in clusterballs.
    /// </summary>
    static void CRHelper(int x, int y, int typeNum)
    {
        if (x == Instance.maxRight || x == Instance.maxLeft || y == gridHeight - 1 || y == 0)
        {
            return;
        }
        if (grid[x, y] != null)
        {
            Ball ballScript = grid[x, y].gameObject.GetComponent<Ball>();
            if (grid[x, y].gameObject != null)
            {
                if (!ballScript.isChecked)
                {
                    int num = (int)ballScript.mytype;
                    if (num == typeNum)
                    {
                        ballScript.isChecked = true;
                        clusterCount++;
                        ballScript.AddJellyForce();
                        Instance.clusterballs.Add(ballScript);
                        ChainReaction(x, y, typeNum);
                    }
                }
            }
            else
            {
                return;
            }
        }
    }
    /// <summary>
    /// Resolves one turn: pops the group already held in clusterballs and clusterCount, keeps
    /// finding and popping cascade groups until no moved ball is left, then saves and, while
    /// playing, pushes a new line.
    /// </summary>
    public IEnumerator CheckAndDestroyBalls()
    {
        GameManager.isWating = true;
        bonusMultiple = 1;
        ComNum = 0;
        bool CheckSetOffTxt = false;
        // Matching waits, one frame at a time, until PlayerController.currentMovingObjCount
        // reaches 0.
        while (PlayerController.currentMovingObjCount != 0)
        {
            yield return null;
        }
        // Clearing isChecked while the group is still listed lets later cascade fills see these
        // balls again if they survive.
        for (int j = 0; j < clusterballs.Count; j++)
        {
            clusterballs[j].isChecked = false;

        }

        if (clusterCount >= 3)
        {
            if (clusterCount >= minItemSpawnCount)
            {
                // The item spot is read before ListUpClusterBalls reorders the list, so it is the
                // last ball the fill found, not the last after sorting.
                newitemSpawnPosX = clusterballs[clusterballs.Count - 1].currentXPos;
                newitemSpawnPosY = clusterballs[clusterballs.Count - 1].currentYPos;
                newItemType = (int)clusterballs[clusterballs.Count - 1].mytype;

            }

            // Sorting makes the pops run column by column from right to left, bottom row up within
            // a column.
            ListUpClusterBalls();

            for (int i = 0; i < clusterballs.Count; i++)
            {
                if (clusterballs[i] != null)
                {
                    shouldResetLines[clusterballs[i].currentXPos] = true;
                    // In this first pass grid cells in rows 0 and 1 keep their transform; only
                    // higher rows are cleared.
                    if (clusterballs[i].currentYPos > 1)
                    {
                        grid[clusterballs[i].currentXPos, clusterballs[i].currentYPos] = null;
                    }
                    else
                    {
                        Debug.Log("LOWER THAN 0");
                    }

                    ComNum++;
                    clusterballs[i].DestroyBall();
                    // Points rise with position in the popped order: a 4-ball group scores
                    // defaultPoint + 0, + 1, + 2 and + 3, that is 4 × defaultPoint + 6;
                    // bonusMultiple is still 1 here and is not applied.
                    GameScoreText.Instance.GetScore((i + GameManager.defaultPoint));
                    GameScoreText.Instance.GetCombo(bonusMultiple, ComNum, (int)clusterballs[i].mytype);
                    CheckSetOffTxt = true;
                    if (spawnedBalls.Contains(clusterballs[i].gameObject))
                    {
                        spawnedBalls.Remove(clusterballs[i].gameObject);
                        spawnedBallsBallScripts.Remove(clusterballs[i]);
                    }

                }
                else
                {
                    clusterballs.Remove(clusterballs[i]);
                }
                // Each pop waits 0.05 s, so a 6-ball group takes about 0.3 s.
                yield return new WaitForSeconds(0.05f);
            }
            if (clusterCount >= minItemSpawnCount)
            {
                // The item is spawned after the group is gone so its recorded cell can be empty;
                // its tier follows clusterCount through ReturnItemCountNum.
                SpawnItem(newitemSpawnPosX, newitemSpawnPosY, ReturnItemCountNum(), newItemType);

            }

            // Compaction packs each flagged column and adds every ball it shifts to movedObjects,
            // which seeds the cascade loop below.
            for (int i = 0; i < shouldResetLines.Length; i++)
            {
                if (shouldResetLines[i])
                {
                    resetDestoryedLine(i);

                }
            }
        }
        else
        {
            for (int i = 0; i < clusterballs.Count; i++)
            {
                clusterballs[i].isChecked = false;
            }
        }
        clusterCount = 0;
        clusterballs.Clear();
        // Cascade loop: takes movedObjects one at a time, rounds the ball's transform position to
        // a cell, and flood-fills from there with ChainSubReaction.
        while (movedObjects.Count != 0)
        {
            ComNum = 0;
            if (movedObjects[0] != null)
            {
                ChainSubReaction(Mathf.RoundToInt(movedObjects[0].gameObject.transform.position.x), Mathf.RoundToInt(movedObjects[0].gameObject.transform.position.y), (int)movedObjects[0].gameObject.GetComponent<Ball>().mytype);
                movedObjects.Remove(movedObjects[0].gameObject);
            }
            else
            {
                movedObjects.Remove(movedObjects[0]);
            }
            if (clusterCount >= 3)
            {
                // Each cascade group raises the multiplier before scoring, so the first cascade
                // scores ×2, the next ×3, and so on.
                bonusMultiple++;
                yield return new WaitForSeconds(0.1f);

                if (clusterCount >= minItemSpawnCount)
                {
                    newitemSpawnPosX = clusterballs[clusterballs.Count - 1].currentXPos;
                    newitemSpawnPosY = clusterballs[clusterballs.Count - 1].currentYPos;
                    newItemType = (int)clusterballs[clusterballs.Count - 1].mytype;
                }


                ListUpClusterBalls();
                for (int i = 0; i < clusterballs.Count; i++)
                {
                    // Unlike the first pass, cells are cleared whatever the row, and popped balls
                    // also leave movedObjects so they never seed another fill.
                    grid[clusterballs[i].currentXPos, clusterballs[i].currentYPos] = null;
                    shouldResetLines[clusterballs[i].currentXPos] = true;
                    spawnedBalls.Remove(clusterballs[i].gameObject);
                    spawnedBallsBallScripts.Remove(clusterballs[i]);
                    if (movedObjects.Contains(clusterballs[i].gameObject))
                    {
                        movedObjects.Remove(clusterballs[i].gameObject);
                    }
                    ComNum++;
                    clusterballs[i].DestroyBall();
                    // With bonusMultiple 2 and a 3-ball group: (d + 0) × 2 + (d + 1) × 2 + (d + 2)
                    // × 2 = 6d + 6, where d is GameManager.defaultPoint.
                    GameScoreText.Instance.GetScore((i + GameManager.defaultPoint) * bonusMultiple);
                    GameScoreText.Instance.GetCombo(bonusMultiple, ComNum, (int)clusterballs[i].mytype);
                    CheckSetOffTxt = true;
                    yield return new WaitForSeconds(0.05f);

                }

                if (clusterCount >= minItemSpawnCount)
                {
                    SpawnItem(newitemSpawnPosX, newitemSpawnPosY, ReturnItemCountNum(), newItemType);

                }

                // Compaction here can add more balls to movedObjects, so the while loop keeps
                // going until the list drains.
                for (int i = 0; i < shouldResetLines.Length; i++)
                {
                    if (shouldResetLines[i])
                    {
                        resetDestoryedLine(i);

                    }
                }


            }
            else
            {
                // A group under three is released so its balls can join a later fill.
                for (int i = 0; i < clusterballs.Count; i++)
                {
                    clusterballs[i].isChecked = false;
                }

            }
            clusterCount = 0;
            clusterballs.Clear();
            // One frame per cascade round.
            yield return null;
        }

        // Combo text is turned off only if at least one ball popped during this run.
        if (CheckSetOffTxt)
        {
            GameScoreText.Instance.SetOffComTxt();
        }

        clusterCount = 0;
        clusterballs.Clear();

        for (int i = 0; i < movedObjects.Count; i++)
        {
            movedObjects[i].gameObject.GetComponent<Ball>().isMoved = false;
        }
        movedObjects.Clear();
        ComNum = 0;

        GameManager.isWating = false;
        // The moving-object count is forced back to 0 for the next turn.
        PlayerController.currentMovingObjCount = 0;

        // The board is saved before the new line is added; SetSavedBallDatasCoroutine adds that
        // line after restoring, so a reloaded game matches one that continued.
        DBManager.Instance.SaveGamePlayerData();
        if (GameManager.isPlaying)
        {

            // SpawnNewBallLine can end the game through GameManager.GameFinished; CheckAndSetArrow
            // still runs afterwards.
            SpawnNewBallLine();
            PlayerController.Instance.CheckAndSetArrow();
        }
        yield break;

    }
    /// <summary>
    /// Packs one column against row gridHeight - 2, keeping the balls' order, and leaves row
    /// gridHeight - 1 and every cell below the packed block empty. The first loop lifts the balls
    /// out bottom first and clears all cells; the second refills from row gridHeight - 2 downward,
    /// taking the highest remaining ball each time. Example with gridHeight 15 and balls at rows
    /// 13, 10 and 9: row 13 keeps its ball, 10 moves to 12 and 9 moves to 11, each by distance 2,
    /// and those two go to movedObjects.
    /// </summary>
    void resetDestoryedLine(int linenum)
    {

        for (int line = 0; line < gridHeight; line++)
        {
            if (grid[linenum, line] != null)
            {
                resetedObjList.Add(grid[linenum, line].gameObject);
            }
            grid[linenum, line] = null;
        }

        for (int i = (gridHeight - 2); i >= 0; i--)
        {


            if (resetedObjList.Count != 0)
            {
                Vector2 posTemp = new Vector2(linenum, i);
                // Only balls whose row actually changes are animated through LineUpBalls, marked
                // isMoved and queued in movedObjects.
                if (resetedObjList[resetedObjList.Count - 1].gameObject.transform.position.y != posTemp.y)
                {
                    float dist = Vector2.Distance(resetedObjList[resetedObjList.Count - 1].transform.position, new Vector2(posTemp.x, posTemp.y));
                    resetedObjList[resetedObjList.Count - 1].transform.position = posTemp;
                    resetedObjList[resetedObjList.Count - 1].gameObject.GetComponent<Ball>().LineUpBalls(dist, false);
                    resetedObjList[resetedObjList.Count - 1].gameObject.GetComponent<Ball>().isMoved = true;
                    movedObjects.Add(resetedObjList[resetedObjList.Count - 1].gameObject);
                }
                grid[linenum, i] = resetedObjList[resetedObjList.Count - 1].gameObject.transform;
                resetedObjList.Remove(resetedObjList[resetedObjList.Count - 1].gameObject);
            }
            else
            {
                // When the column runs out of balls the remaining rows stay null and the scratch
                // list is emptied for the next call.
                resetedObjList.Clear();
                return;
            }

        }
    }

    /// <summary>
    /// Instance counterpart of ChainReaction used for cascades, with the same probe order and
    /// border rules; it recurses through CRSubHelper and fills the same clusterCount and
    /// clusterballs.
    /// </summary>
    void ChainSubReaction(int x, int y, int typeNum)
    {

        if (x >= Instance.maxLeft + 1 || x <= Instance.maxRight)
        {
            if (!(y <= Instance.maxTop && y > 0))
            {
                if (y == Instance.maxTop)
                {
                    if (x != Instance.maxLeft + 1 && x != Instance.maxRight)
                    {
                        CRSubHelper(x - 1, y, typeNum);
                        CRSubHelper(x + 1, y, typeNum);
                        CRSubHelper(x, y - 1, typeNum);
                    }
                    else if (x == Instance.maxLeft + 1)
                    {
                        CRSubHelper(x + 1, y, typeNum);
                        CRSubHelper(x, y - 1, typeNum);
                    }
                    else if (x == Instance.maxRight)
                    {
                        CRSubHelper(x - 1, y, typeNum);
                        CRSubHelper(x, y - 1, typeNum);
                    }
                }
                else if (y == 0)
                {
                    if (x != Instance.maxLeft + 1 && x != Instance.maxRight)
                    {
                        CRSubHelper(x, y + 1, typeNum);
                        CRSubHelper(x - 1, y, typeNum);
                        CRSubHelper(x + 1, y, typeNum);
                    }
                    else if (x == Instance.maxLeft + 1)
                    {
                        CRSubHelper(x, y + 1, typeNum);
                        CRSubHelper(x + 1, y, typeNum);
                    }
                    else if (x == Instance.maxRight)
                    {
                        CRSubHelper(x, y + 1, typeNum);
                        CRSubHelper(x - 1, y, typeNum);
                    }
                }


            }
            else
            {
                if (x != Instance.maxLeft + 1 && x != Instance.maxRight)
                {
                    CRSubHelper(x, y + 1, typeNum);
                    CRSubHelper(x - 1, y, typeNum);
                    CRSubHelper(x + 1, y, typeNum);
                    CRSubHelper(x, y - 1, typeNum);
                }
                else if (x == Instance.maxLeft + 1)
                {
                    CRSubHelper(x, y + 1, typeNum);
                    CRSubHelper(x + 1, y, typeNum);
                    CRSubHelper(x, y - 1, typeNum);
                }
                else if (x == Instance.maxRight)
                {
                    CRSubHelper(x, y + 1, typeNum);
                    CRSubHelper(x - 1, y, typeNum);
                    CRSubHelper(x, y - 1, typeNum);
                }
            }
        }
    }

    /// <summary>
    /// Same checks as CRHelper; the isChecked flag set before recursing keeps a cell from being
    /// counted twice.
    /// </summary>
    void CRSubHelper(int x, int y, int typeNum)
    {
        if (x == Instance.maxRight || x == Instance.maxLeft || y == gridHeight - 1 || y == 0)
        {
            return;
        }
        if (grid[x, y] != null)
        {
            Ball ballScript = grid[x, y].gameObject.GetComponent<Ball>();
            if (grid[x, y].gameObject != null)
            {
                if (!ballScript.isChecked)
                {
                    int num = (int)ballScript.mytype;
                    if (num == typeNum)
                    {
                        ballScript.isChecked = true;
                        clusterCount++;
                        ballScript.AddJellyForce();
                        Instance.clusterballs.Add(ballScript);
                        ChainSubReaction(x, y, typeNum);
                    }
                }
            }
            else
            {
                return;
            }
        }
    }

    //Item
    public void ITEM_Horizontal(int YOffset)
    {
        // Collects every live ball in row YOffset that is not in the current group and not
        // checkingDead, then pops them.
        for (int i = 0; i < spawnedBalls.Count; i++)
        {
            itemball = spawnedBallsBallScripts[i];
            if (!clusterballs.Contains(itemball))
            {
                if ((itemball.currentYPos == YOffset) && !itemball.checkingDead)
                {
                    itemballs.Add(itemball);
                }

            }
        }
        // Scoring reuses bonusMultiple and ComNum from CheckAndDestroyBalls, so an item fired
        // during a cascade scores with that cascade's multiplier and extends its combo. Grid cells
        // are not cleared here.
        for (int i = 0; i < itemballs.Count; i++)
        {
            if (spawnedBalls.Contains(itemballs[i].gameObject))
            {
                spawnedBalls.Remove(itemballs[i].gameObject);
                spawnedBallsBallScripts.Remove(itemballs[i]);
            }
            ComNum++;
            ParticleManager.Instance.JellyPopParticle(itemballs[i].gameObject.transform.position);
            GameScoreText.Instance.GetScore((i + GameManager.defaultPoint) * bonusMultiple);
            GameScoreText.Instance.GetCombo(bonusMultiple, ComNum, (int)itemballs[i].mytype);
            itemballs[i].DestroyBall();
        }

        // A row touches every column, so all columns are flagged for the next compaction pass.
        for (int i = 0; i < shouldResetLines.Length; i++)
        {
            shouldResetLines[i] = true;
        }
        SoundManager.Instance.JellyPop();
        itemballs.Clear();
    }

    public void ITEM_Vertical(int XOffset)
    {
        // Pops every eligible ball in column XOffset; only that column is flagged, and only when
        // at least one of its balls was still in spawnedBalls.
        for (int i = 0; i < spawnedBalls.Count; i++)
        {
            itemball = spawnedBallsBallScripts[i];
            if (!clusterballs.Contains(itemball))
            {
                if ((itemball.currentXPos == XOffset) && !itemball.checkingDead)
                {
                    itemballs.Add(itemball);
                }

            }
        }
        for (int i = 0; i < itemballs.Count; i++)
        {
            if (spawnedBalls.Contains(itemballs[i].gameObject))
            {
                shouldResetLines[XOffset] = true;
                spawnedBalls.Remove(itemballs[i].gameObject);
                spawnedBallsBallScripts.Remove(itemballs[i]);
            }
            ParticleManager.Instance.JellyPopParticle(itemballs[i].gameObject.transform.position);
            ComNum++;
            GameScoreText.Instance.GetScore((i + GameManager.defaultPoint) * bonusMultiple);
            GameScoreText.Instance.GetCombo(bonusMultiple, ComNum, (int)itemballs[i].mytype);
            itemballs[i].DestroyBall();
        }
        SoundManager.Instance.JellyPop();
        itemballs.Clear();
    }

    public void ITEM_SameColor(Ball.myType type)
    {
        // Pops every eligible ball of the given type anywhere on the board, so all columns are
        // flagged.
        for (int i = 0; i < spawnedBalls.Count; i++)
        {
            itemball = spawnedBallsBallScripts[i];
            if (!clusterballs.Contains(itemball))
            {
                if ((itemball.mytype == type) && !itemball.checkingDead)
                {
                    itemballs.Add(itemball);
                }

            }
        }
        for (int i = 0; i < gridWidth; i++)
        {
            shouldResetLines[i] = true;
        }
        for (int i = 0; i < itemballs.Count; i++)
        {
            if (spawnedBalls.Contains(itemballs[i].gameObject))
            {
                spawnedBalls.Remove(itemballs[i].gameObject);
                spawnedBallsBallScripts.Remove(itemballs[i]);
            }
            ComNum++;
            ParticleManager.Instance.JellyPopParticle(itemballs[i].gameObject.transform.position);
            GameScoreText.Instance.GetScore((i + GameManager.defaultPoint) * bonusMultiple);
            GameScoreText.Instance.GetCombo(bonusMultiple, ComNum, (int)itemballs[i].mytype);
            itemballs[i].DestroyBall();
        }
        SoundManager.Instance.JellyPop();
        itemballs.Clear();
    }
    public int ReturnItemCountNum()
    {
        // Maps group size to item tier: 6 gives 0, 7 gives 1, 8 or more gives 2; any smaller count
        // also returns 0.
        int itemKind = 0;
        if (clusterCount == minItemSpawnCount)
        {
            itemKind = 0;
        }
        else if (clusterCount == (minItemSpawnCount + 1))
        {
            itemKind = 1;
        }
        else if (clusterCount >= (minItemSpawnCount + 2))
        {
            itemKind = 2;
        }
        return itemKind;
    }
    void SpawnItem(int x, int y, int Count, int type)
    {

        // Places an item only when the cell is empty and the row is 1 or higher; otherwise it just
        // logs. The item is set up with InitItem instead of Initialized, then registered like a
        // plain ball.
        if (grid[x, y] == null && y >= 1)
        {
            var clone = Instantiate(returnItemBall(type, Count).gameObject, new Vector2(x, y), Quaternion.identity);
            ParticleManager.Instance.ItemJellySpawnParticle(new Vector2(x, y), clone.gameObject);
            itemball = clone.gameObject.GetComponent<Ball>();
            clone.transform.parent = ballParent;
            itemball.myline = (Ball.myLine)x;
            itemball.InitItem(type, Count);
            grid[x, y] = clone.transform;
            spawnedBalls.Add(clone);
            spawnedBallsBallScripts.Add(itemball);
            SoundManager.Instance.ItemSpawn();
        }
        else
        {
            Debug.Log("Spawn Item Return");
        }
    }

    void SpawnSavedItem(int x, int y, int Count, int type)
    {
        // Restore counterpart of SpawnItem: skips rows 0 and 1 and plays no spawn sound.
        if (y > 1)
        {
            if (grid[x, y] == null)
            {
                var clone = Instantiate(returnItemBall(type, Count).gameObject, new Vector2(x, y), Quaternion.identity);
                ParticleManager.Instance.ItemJellySpawnParticle(new Vector2(x, y), clone.gameObject);
                itemball = clone.gameObject.GetComponent<Ball>();
                clone.transform.parent = ballParent;
                itemball.myline = (Ball.myLine)x;
                itemball.InitItem(type, Count);
                grid[x, y] = clone.transform;
                spawnedBalls.Add(clone);
                spawnedBallsBallScripts.Add(itemball);
            }

        }
        else
        {
            return;
        }
    }
    Transform returnRanBall()
    {
        // Integer Random.Range excludes its upper bound, so types 0 to maxBallType() - 1 are
        // drawn; _ballPrefabs needs at least that many entries.
        var rand = UnityEngine.Random.Range(0, GameManager.maxBallType());
        return _ballPrefabs[rand];
    }
    Transform returnSavedBall(int num)
    {

        return _ballPrefabs[num];
    }

    Transform returnItemBall(int type, int Count)
    {
        // Tiers above 2 are clamped to 2 before indexing, so a Count of 5 uses _ballitemList[2];
        // type then picks the prefab within that tier.
        int tempnum = Count;
        if (tempnum > 2)
        {
            tempnum = 2;
        }
        return _ballitemList[tempnum].itemList[type].gameObject.transform;
    }

    public void PowerJelly()
    {
        // Applies AddJellyForce to every live ball.
        for (int i = 0; i < spawnedBalls.Count; i++)
        {
            spawnedBallsBallScripts[i].AddJellyForce();
        }
    }

    public void ShakeWhenShootBall(Ball ball)
    {
        // Shakes the up to eight balls touching the given ball's cell, diagonals included, but not
        // the ball itself; itemball is cleared afterwards so it keeps no reference.
        for (int i = 0; i < spawnedBalls.Count; i++)
        {
            itemball = spawnedBallsBallScripts[i];
            if (itemball.currentXPos == ball.currentXPos + 1 && itemball.currentYPos == ball.currentYPos ||
                itemball.currentXPos == ball.currentXPos - 1 && itemball.currentYPos == ball.currentYPos ||
                itemball.currentXPos == ball.currentXPos && itemball.currentYPos == ball.currentYPos + 1 ||
                itemball.currentXPos == ball.currentXPos && itemball.currentYPos == ball.currentYPos - 1 ||
                itemball.currentXPos == ball.currentXPos + 1 && itemball.currentYPos == ball.currentYPos + 1 ||
                itemball.currentXPos == ball.currentXPos + -1 && itemball.currentYPos == ball.currentYPos + 1 ||
                itemball.currentXPos == ball.currentXPos + 1 && itemball.currentYPos == ball.currentYPos - 1 ||
                itemball.currentXPos == ball.currentXPos - 1 && itemball.currentYPos == ball.currentYPos - 1)
            {
                itemball.AddJellyForce();
            }
        }
        itemball = null;
    }

    /// <summary>
    /// Clears every ball whose row is at or below howManyToKillWhenRespawn, removes them from both
    /// lists, shows a row particle for rows 1 to that value, then drops a top-tier item (Count 2)
    /// of random type at row 5 of a random column and compacts that column so the item joins its
    /// packed block.
    /// </summary>
    public void RespawnInit()
    {
        List<GameObject> objList = new List<GameObject>();
        for (int i = 0; i < spawnedBalls.Count; i++)
        {
            itemball = spawnedBallsBallScripts[i];
            // Balls are collected into objList first so spawnedBalls is not changed while this
            // loop walks it.
            if (itemball.currentYPos <= howManyToKillWhenRespawn)
            {
                objList.Add(itemball.gameObject);
                // Grid slots are cleared only for non-negative rows.
                if (itemball.currentYPos >= 0)
                {
                    grid[itemball.currentXPos, itemball.currentYPos] = null;
                }
                Destroy(itemball.gameObject);
            }
        }

        for (int i = 0; i < objList.Count; i++)
        {
            if (spawnedBalls.Contains(objList[i].gameObject))
            {
                spawnedBalls.Remove(objList[i].gameObject);
                spawnedBallsBallScripts.Remove(objList[i].GetComponent<Ball>());
            }
            Destroy(objList[i].gameObject);
        }

        for (int i = 1; i < howManyToKillWhenRespawn + 1; i++)
        {
            ParticleManager.Instance.ItemHorizontalParticle(i);
        }

        // The column runs from maxLeft + 1 to maxRight - 2, since integer Random.Range excludes
        // its upper bound.
        int xPos = UnityEngine.Random.Range(maxLeft + 1, maxRight - 1);
        int type = UnityEngine.Random.Range(0, GameManager.maxBallType());
        // If row 5 of that column is still occupied, SpawnItem only logs and no item appears.
        SpawnItem(xPos, 5, 2, type);
        resetDestoryedLine(xPos);
    }



    public void ListUpClusterBalls()
    {
        // Orders by column descending, then row ascending; (2,5), (4,7), (4,6) become (4,6),
        // (4,7), (2,5).
        clusterballs.Sort(CompareByGradeX);
    }

    /// <summary>
    /// Ascending by row: the lower row sorts first.
    /// </summary>
    static int CompareByGradeY(Ball a, Ball b)
    {
        if (a.currentYPos == b.currentYPos)
        {
            return 0;
        }
        else if (a.currentYPos > b.currentYPos)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }
    /// <summary>
    /// Descending by column, falling back to CompareByGradeY for balls in the same column.
    /// </summary>
    static int CompareByGradeX(Ball a, Ball b)
    {
        if (a.currentXPos == b.currentXPos)
        {
            return CompareByGradeY(a, b);
        }
        else if (a.currentXPos > b.currentXPos)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }

    public void SetSavedBallDatas()
    {
        // Restores score text and emblem from DBManager.data[0], then sizes balldatas to the saved
        // ball count; the coroutine uses only that array's length as the number of balls to read.
        GameManager.Score = DBManager.data[0].savedcurrentscore;
        GameScoreText.Instance.txtObj.text = GameManager.Score.ToString();
        EmblemManager.Instance.SetSavedEmblem();
        DBManager.Instance.balldatas = new DBManager.SBD[DBManager.data[0].savedballcount];
        StartCoroutine(SetSavedBallDatasCoroutine());
    }
    IEnumerator SetSavedBallDatasCoroutine()
    {
        // Saved balls are flat JSON keys suffixed with their index, such as mytype0, currentXPos0,
        // currentYPos0 and myitemtype0 for the first ball.
        JSONObject json = JSONObject.Parse(DBManager.data[0].savedballsdatas.ToString());

        for (int i = 0; i < DBManager.Instance.balldatas.Length; i++)
        {
            // myitemtype 0 is a plain ball; any other value is an item whose tier is (myitemtype +
            // 1) % 3, so 1 gives 2, 2 gives 0 and 3 gives 1.
            if ((int)json.GetNumber("myitemtype" + i) == 0)
            {
                SpawnSavedBall((int)json.GetNumber("currentXPos" + i), (int)json.GetNumber("currentYPos" + i), returnSavedBall((int)json.GetNumber("mytype" + i)).gameObject);
            }
            else
            {
                SpawnSavedItem((int)json.GetNumber("currentXPos" + i), (int)json.GetNumber("currentYPos" + i), ((int)json.GetNumber("myitemtype" + i) + 1) % 3, (int)json.GetNumber("mytype" + i));
            }
            // One ball per frame.
            yield return null;

        }
        SoundManager.Instance.Gooou();
        // isPlaying is still false here, so the new line cannot trigger GameFinished while the
        // board is rebuilt.
        SpawnNewBallLine();



        GameManager.GameStart();
        PlayerController.Instance.CheckAndSetArrow();



        GameManager.isPlaying = true;
        GameManager.isWating = false;

    }


    bool ihavesaveddata(int num)
    {
        // Any non-zero stored value counts as a saved game.
        if (num == 0)
        {
            return false;
        }
        else
        {
            return true;
        }
    }
}
