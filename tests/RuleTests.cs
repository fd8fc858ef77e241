using System.Collections.Generic;
using System.Linq;
using System.Net;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    // Two touching jellies of one colour stay; three (across columns too) pop.
    [Fact]
    public void NoPopAtTwo_PopAtThree()
    {
        Play.NewGame();
        Play.Arrange("C..C...", "Y..Y...");
        Play.Turn(3, 0);
        Assert.Equal(0, GameManager.Score);
        Assert.Equal(Ball.myType.type4, Play.At(0, 10).mytype);
        Assert.Equal(Ball.myType.type4, Play.At(0, 11).mytype);
        // The Y shot into column 0 lands under Y at (0,12) and beside Y at (1,11), making three
        // across two columns.
        Play.Arrange("CC.C...", "YC.Y...", ".Y.....");
        Play.Turn(3, 0);
        // Three jellies score 60 here and four score 100 in the next test.
        Assert.Equal(60, GameManager.Score);
        Assert.True(Play.At(0, 11) == null && Play.At(1, 10) == null);
    }

    // A group of 4 in one column pops whole (the jellies sorted by GridManager.ListUpClusterBalls all go).
    [Fact]
    public void GroupInOneColumnPopsWhole()
    {
        Play.NewGame();
        Play.Arrange("C..C...", "Y..Y...", "Y......", "Y......");
        Play.Turn(3, 0);
        Assert.Equal(100, GameManager.Score);
        Assert.Equal(new[] { 12, 13 }, Enumerable.Range(1, 13).Where(y => Play.At(0, y) != null));
    }

    // A group of 6 leaves a vertical-line item, 7 a horizontal-line one, 8 a same-colour one, in the group's colour.
    [Fact]
    public void ItemKindByGroupSize()
    {
        Play.NewGame();
        // With the Y grabbed from column 6 and shot into column 0, the groups come to 6, then 5 +
        // 1 + 1 = 7, then 8 with the Y at (3,11).
        string[][] boards = { new[] { ".YYYYYY" }, new[] { ".YYYYYC", ".....YY" }, new[] { ".YYYYYC", "...Y.YY" } };
        Ball.itemType[] kinds = { Ball.itemType.VerticalLine, Ball.itemType.HorizontalLine, Ball.itemType.SameColor };
        for (int i = 0; i < 3; i++)
        {
            Play.Arrange(boards[i].Prepend("CCCCCCC").ToArray());
            Play.Turn(6, 0);
            Ball item = Assert.Single(GridManager.Instance.spawnedBallsBallScripts, b => b.myitemtype != Ball.itemType.Normal);
            Assert.Equal(kinds[i], item.myitemtype);
            Assert.Equal(Ball.myType.type4, item.mytype);
        }
    }

    // New lines bring 3 colours under 20000 points, 4 from 20000, 5 from 80000.
    [Fact]
    public void ColoursByScoreLevel()
    {
        Play.NewGame();
        foreach (int level in new[] { 0, 20000, 80000 })
        {
            // The board is arranged before the score is set, and the score is read when new lines
            // come in.
            Play.Arrange(Play.Checker(9));
            GameManager.Score = level;
            HashSet<Ball.myType> seen = new HashSet<Ball.myType>();
            for (int turn = 0; turn < 5; turn++)
            {
                Play.Turn(3, 3);
                seen.UnionWith(Enumerable.Range(0, 7).Select(x => Play.At(x, 13).mytype));
            }
            Assert.Equal(level == 0 ? 3 : level == 20000 ? 4 : 5, seen.Count);
            // The colours used are always the lowest enum values.
            Assert.Equal(seen.Count - 1, (int)seen.Max());
        }
    }

    // Right from column 6 wraps to 0 and left from 0 to 6, the held jelly along; it is shot into column 6.
    [Fact]
    public void WrapAroundMoves()
    {
        Play.NewGame();
        Play.Arrange(Play.Checker(9));
        Play.Do("shoot");
        Ball held = PlayerController.Instance.currentBalls[0];
        // The player starts at column 3, so four rights go 4, 5, 6, then wrap to 0.
        Play.Do("right", "right", "right", "right");
        Assert.Equal(0, Play.Column);
        Assert.Equal(0f, held.transform.position.x);
        Play.Do("left");
        Assert.Equal(6, Play.Column);
        Assert.Equal(6f, held.transform.position.x);
        Play.Do("shoot", "wait 2");
        Assert.Same(held, Play.At(6, 7));
    }

    // Grabbing at an empty column holds nothing and leaves the player free to move and grab elsewhere.
    [Fact]
    public void EmptyColumnGivesNothing()
    {
        Play.NewGame();
        Play.Arrange("RGB.RGB", "GBR.GBR");
        // Cleared here so only sounds from this grab are checked.
        AudioSource.played.Clear();
        Play.Do("shoot");
        Assert.Empty(PlayerController.Instance.currentBalls);
        Assert.False(PlayerController.Instance.getBall);
        Assert.Equal("", PlayerController.Instance.currentBallsTxt.text);
        Assert.DoesNotContain("JellyGet", AudioSource.played);
        Play.Do("right", "shoot");
        Assert.Equal(4, Play.Column);
        Assert.Single(PlayerController.Instance.currentBalls);
    }

    // A jelly reaching line 1 is no end; pushed past it, the respawn panel first; after a respawn, game over next.
    [Fact]
    public void GameOverOnlyPastLineOne_RespawnFirst()
    {
        Play.NewGame();
        Play.Arrange(Play.Checker(2));
        Play.Turn(3, 3);
        Assert.NotNull(Play.At(0, 1));
        Assert.True(GameManager.isPlaying);
        Assert.DoesNotContain("Respawn Panel", Play.Panels);
        Play.Turn(3, 3);
        Assert.False(GameManager.isPlaying);
        Assert.Contains("Respawn Panel", Play.Panels);
        Assert.DoesNotContain("GameOver Panel", Play.Panels);
        // The respawn is used up, so the next end goes straight to game over.
        Play.Do("press RespawnYesBtn");
        Assert.True(GameManager.isPlaying);
        Play.PlayOut();
        Assert.Contains("GameOver Panel", Play.Panels);
        Assert.DoesNotContain("Respawn Panel", Play.Panels);
    }

    // Emblems light exactly at their lines: not at 90, the first at 100, the second at 300.
    [Fact]
    public void EmblemThresholds()
    {
        Play.NewGame();
        foreach (int start in new[] { 30, 90, 240 })
        {
            // This board scores 60, so the starts end at 90, 150 and exactly 300.
            Play.Arrange("CC.C...", "YC.Y...", ".Y.....");
            GameManager.Score = start;
            Play.Turn(3, 0);
            Assert.Equal(start + 60, GameManager.Score);
            Assert.Equal(start >= 90, EmblemManager.levelperAmblem[0]);
            Assert.Equal(start >= 240, EmblemManager.levelperAmblem[1]);
            Assert.False(EmblemManager.levelperAmblem[2]);
        }
    }

    // The rating panel: not at launch, not while AdmobCount > 0, once back from a game, then never again, nor after a relaunch.
    [Fact]
    public void RatingPromptConditions()
    {
        string folder = Play.Launch();
        Assert.DoesNotContain("Rating Panel", Play.Panels);
        Play.Do("press CrossSkipBtn", "press JoinGameUI", "wait 3");
        // AdmobCount > 0 holds back the rating panel.
        GameManager.AdmobCount = 1;
        Play.Do("press PauseBtn", "press PauseToMainBtn");
        Assert.DoesNotContain("Rating Panel", Play.Panels);
        GameManager.AdmobCount = 0;
        Play.Do("press JoinGameUI", "wait 3", "press PauseBtn", "press PauseToMainBtn");
        Assert.Contains("Rating Panel", Play.Panels);
        Play.Do("press RatingCloseBtn", "press JoinGameUI", "wait 3", "press PauseBtn", "press PauseToMainBtn");
        Assert.DoesNotContain("Rating Panel", Play.Panels);
        // Same folder: the shown-once state comes back from disk.
        Play.Launch(folder);
        Play.Do("press CrossSkipBtn", "press JoinGameUI", "wait 3", "press PauseBtn", "press PauseToMainBtn");
        Assert.Equal("Main", Engine.sceneName);
        Assert.DoesNotContain("Rating Panel", Play.Panels);
    }

    // Paused, the game-over panel's 0.5 s delay does not run down; resumed, it does.
    [Fact]
    public void PauseFreezesTime()
    {
        Play.NewGame();
        Play.PlayOut();
        Assert.True(Host.Press("RespawnNoBtn"));
        // Five seconds is far past the 0.5 s delay.
        Play.Do("press PauseBtn", "wait 5");
        Assert.Equal(0f, Time.timeScale);
        Assert.DoesNotContain("GameOver Panel", Play.Panels);
        Play.Do("press ResumeBtn");
        Assert.Equal(1f, Time.timeScale);
        Assert.Contains("GameOver Panel", Play.Panels);
    }

    // With the cross-marketing server unreachable, Main still works: no image, the popup closes, a game starts.
    [Fact]
    public void FailedCrossMarketingLeavesMainUsable()
    {
        // Nothing listens on port 1, so the download fails and the printed log is checked.
        string log = Play.Printed(() => Play.Launch(null, 1, new WebProxy("http://127.0.0.1:1")));
        Assert.Contains("WWW Error", log);
        Assert.Equal("Main", Engine.sceneName);
        Assert.Null(GameObject.Find("CrossMarketing").GetComponent<CrossMarketingManager>().img.texture);
        Play.Do("press CrossSkipBtn");
        Assert.True(MainSceneUI.Instance.currentChrObj != null);
        Play.Do("press JoinGameUI", "wait 3");
        Assert.Equal("Game", Engine.sceneName);
        Assert.True(GameManager.isPlaying);
    }
}
