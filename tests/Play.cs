// Test helpers: each test launches the game from the host on its own data folder and plays it by the host's commands.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test ends with no exception raised in the game's code.</summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Launch clears Engine.errors, so this checks only errors raised since the test's last launch.
    /// </summary>
    public void Dispose()
    {
        Assert.Empty(Engine.errors);
    }
}

public static class Play
{
    /// <summary>
    /// One server serves every test, and by default Launch routes the game's HTTP through it as a
    /// proxy.
    /// </summary>
    public static readonly CrossMarketingServer Server = new CrossMarketingServer();

    /// <summary>Launches the game on a new data folder (or the given one, as a relaunch) and reaches the Main scene.</summary>
    public static string Launch(string folder = null, int seed = 1, IWebProxy proxy = null)
    {
        // DefaultProxy is process-wide, so it is set again on every launch; test parallelization
        // is off for the same reason.
        HttpClient.DefaultProxy = proxy ?? new WebProxy("http://127.0.0.1:" + Server.Port);
        if (folder == null)
        {
            // A fresh folder keeps saved data from leaking between tests; passing a folder
            // relaunches on data already written.
            folder = Directory.CreateTempSubdirectory("djjelly-test").FullName;
        }
        // These statics outlive a launch, so they are reset before Host.Launch to keep earlier
        // runs from showing through.
        Application.persistentDataPath = folder;
        Application.openedURLs.Clear();
        AudioSource.played.Clear();
        Engine.errors.Clear();
        // A fixed seed makes the colours of new lines repeat from run to run.
        UnityEngine.Random.InitState(seed);
        Host.Launch();
        return folder;
    }

    /// <summary>A new game from Main, the cross-marketing and tutorial popups closed.</summary>
    public static string NewGame(int seed = 1)
    {
        string folder = Launch(null, seed);
        Host.Press("CrossSkipBtn");
        Do("press JoinGameUI", "wait 3", "press TutorialCloseBtn");
        return folder;
    }

    public static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            // The command is the failure message, so a failing step names itself.
            Assert.True(Host.Do(command), command);
        }
    }

    /// <summary>What the game prints to the console while the action runs.</summary>
    public static string Printed(Action action)
    {
        TextWriter was = Console.Out;
        StringWriter text = new StringWriter();
        Console.SetOut(text);
        try
        {
            action();
        }
        finally
        {
            // Restored in finally, so a throwing action does not leave later output going to a
            // discarded writer.
            Console.SetOut(was);
        }
        return text.ToString();
    }

    public static string Panels
    {
        get { return Host.OpenPanels(); }
    }

    public static int Column
    {
        get { return Mathf.RoundToInt(PlayerController.Instance.transform.position.x); }
    }

    public static void MoveTo(int column)
    {
        // Only moves right, relying on the wrap from 6 to 0; seven steps reach any of the seven
        // columns, and the assert catches a column never reached.
        for (int i = 0; i < 7 && Column != column; i++)
        {
            Do("right");
        }
        Assert.Equal(column, Column);
    }

    /// <summary>Grabs at one column and shoots at another, then lets the turn end.</summary>
    public static void Turn(int from, int to)
    {
        MoveTo(from);
        Do("shoot");
        MoveTo(to);
        Do("shoot", "wait 2");
    }

    /// <summary>Runs frames until the turn under way has ended.</summary>
    public static void EndTurn()
    {
        // Capped at 500 frames of 0.02 s (10 s); it returns without failing if the turn is still
        // under way.
        for (int i = 0; i < 500 && GameManager.isWating; i++)
        {
            Host.Run(0.02f);
        }
    }

    /// <summary>The saved row of the database.</summary>
    public static datas Saved
    {
        // Throws if the table holds no row.
        get { return DBManager.Instance.dbManager.Query<datas>("SELECT * FROM datas")[0]; }
    }

    public static Ball At(int x, int y)
    {
        return GridManager.grid[x, y] == null ? null : GridManager.grid[x, y].GetComponent<Ball>();
    }

    /// <summary>Rebuilds the board by GridManager's own SpawnBall: rows from line 13 down, a letter RGBYPCW a column, '.' empty.</summary>
    public static void Arrange(params string[] rows)
    {
        GridManager grid = GridManager.Instance;
        // All four are cleared so no jelly or script from the previous board survives.
        grid.DestroryAllBalls();
        grid.ClearGrid();
        grid.spawnedBalls.Clear();
        grid.spawnedBallsBallScripts.Clear();
        // SpawnBall is non-public; if it is renamed, GetMethod returns null and Invoke throws.
        MethodInfo spawn = typeof(GridManager).GetMethod("SpawnBall", BindingFlags.Instance | BindingFlags.NonPublic);
        for (int r = 0; r < rows.Length; r++)
        {
            for (int x = 0; x < rows[r].Length; x++)
            {
                // Any character outside RGBYPCW, such as '.', gives -1 and leaves the cell empty.
                int colour = "RGBYPCW".IndexOf(rows[r][x]);
                if (colour >= 0)
                {
                    spawn.Invoke(grid, new object[] { x, 13 - r, grid._ballPrefabs[colour].gameObject });
                }
            }
        }
        Host.Run(0.1f);
    }

    /// <summary>A board full from line 13 down to the given line, no two touching jellies of one colour.</summary>
    public static string[] Checker(int bottom)
    {
        string[] rows = new string[14 - bottom];
        for (int r = 0; r < rows.Length; r++)
        {
            rows[r] = "";
            for (int x = 0; x < 7; x++)
            {
                rows[r] += "RGB"[(x + 2 * (13 - r)) % 3];
            }
        }
        return rows;
    }

    /// <summary>Fills the board down to line 1 and plays a turn, so that play ends.</summary>
    public static void PlayOut()
    {
        Arrange(Checker(1));
        Turn(3, 3);
    }
}
