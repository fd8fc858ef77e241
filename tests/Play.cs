// Test helpers: each test launches the game from the host on its own data folder and plays it by the host's commands.
using System.IO;
using System.Net;
using System.Net.Http;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    public static readonly CrossMarketingServer Server = new CrossMarketingServer();

    /// <summary>Launches the game on a new data folder (or the given one, as a relaunch) and reaches the Main scene.</summary>
    public static string Launch(string folder = null, int seed = 1)
    {
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + Server.Port);
        if (folder == null)
        {
            folder = Directory.CreateTempSubdirectory("djjelly-test").FullName;
        }
        Application.persistentDataPath = folder;
        Application.openedURLs.Clear();
        Engine.errors.Clear();
        Random.InitState(seed);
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
            Assert.True(Host.Do(command), command);
        }
    }

    public static int Column
    {
        get { return Mathf.RoundToInt(PlayerController.Instance.transform.position.x); }
    }

    public static void MoveTo(int column)
    {
        while (Column != column)
        {
            Do("right");
        }
    }

    /// <summary>The lowest jelly of a column (null when empty).</summary>
    public static Ball Lowest(int column, out int y)
    {
        for (y = 1; y < GridManager.gridHeight; y++)
        {
            if (GridManager.grid[column, y] != null)
            {
                return GridManager.grid[column, y].GetComponent<Ball>();
            }
        }
        return null;
    }

    /// <summary>Grabs from a column, then shoots at a column whose lowest jelly has the held colour; false if none has.</summary>
    public static bool GrabAndMatch(int from)
    {
        MoveTo(from);
        Do("shoot");
        Ball.myType held = PlayerController.Instance.currentBalls[0].mytype;
        for (int c = 0; c < GridManager.gridWidth; c++)
        {
            int y;
            Ball low = Lowest(c, out y);
            if (c != from && low != null && low.mytype == held)
            {
                MoveTo(c);
                Do("shoot", "wait 2");
                return true;
            }
        }
        MoveTo(from);
        Do("shoot", "wait 2");
        return false;
    }
}
