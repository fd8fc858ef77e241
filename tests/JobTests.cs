using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class JobTests : GameTest
{
    // The database made on first run, the prefs read, Main without a saved game and Game with one.
    [Fact]
    public void StartUp()
    {
        string folder = Play.Launch();
        Assert.Equal("Main", Engine.sceneName);
        Assert.True(File.Exists(Path.Combine(folder, "djjelly.db")));
        Assert.Equal(0, DBManager.data[0].ihavesaveddata);
        Assert.Equal(1, PlayerPrefs.GetInt("sfx"));
        Assert.Equal(1, PlayerPrefs.GetInt("bgm"));
        // A fresh folder is a first visit with no saved game, so the launch stays in Main.
        Assert.True(GameManager.FirstVisit);
        Play.Do("press CrossSkipBtn", "press JoinGameUI", "wait 3");
        // One full turn writes a saved game, so relaunching from the same folder goes straight to
        // Game.
        Play.Turn(3, 3);
        Play.Launch(folder);
        Assert.Equal("Game", Engine.sceneName);
        Assert.False(Host.Do("wait soon"));
        Assert.Equal(1, DBManager.data[0].ihavesaveddata);
        Assert.False(GameManager.FirstVisit);
        // The Loading scene loaded once more: one of each lasting manager stays, and a video is heard once.
        SceneManager.LoadSceneAsync("Loading");
        Host.Run(2f);
        Assert.Single(Engine.SceneObjects, go => go.GetComponent<DBManager>() != null);
        Assert.Single(Engine.SceneObjects, go => go.GetComponent<ADSManager>() != null);
        Assert.Single(Engine.SceneObjects, go => go.GetComponent<SocialPlatformManager>() != null);
        Assert.Single(Engine.SceneObjects, go => go.GetComponent<SoundManager>() != null);
        Assert.True(DBManager.Instance != null && ADSManager.Instance != null && SocialPlatformManager.Instance != null && SoundManager.Instance != null);
        Play.PlayOut();
        // One match only: a listener added twice by the reload would print the opened event twice.
        Assert.Single(Regex.Matches(Play.Printed(() => Play.Do("press RespawnYesBtn")), "RewardedVideoAdOpenedEvent"));
    }

    // The chosen character bouncing, dancers "1/20", FB or rate, JoinGameUI through the loading panel to Game.
    [Fact]
    public void MainMenu()
    {
        Play.Launch();
        Play.Do("press CrossSkipBtn");
        MainSceneUI main = MainSceneUI.Instance;
        Assert.Equal("Character 0", main.currentChrObj.name);
        Rigidbody2D joint = main.currentChrObj.GetComponent<SoftObject>().Joints[0].Rigidbody2D;
        // The joint's velocity changing within a second shows the bounce moves the soft body.
        Vector2 before = joint.velocity;
        Play.Do("wait 1");
        Assert.NotEqual(before, joint.velocity);
        // The count and the enabled dancers go together: here only dancer 0 is on; in Emblems, two
        // emblems give "2/20" with dancer 1 on.
        Assert.Equal("1/20", main.CountTxt.text);
        Assert.True(main.mainDancers[0].enabled);
        Assert.False(main.mainDancers[1].enabled);
        // Exactly one of the FB and rate buttons is shown.
        Assert.NotEqual(main.fbOrrate[0].activeSelf, main.fbOrrate[1].activeSelf);
        Assert.True(Host.Press("JoinGameUI"));
        Assert.Contains("Loading Panel", Play.Panels);
        Play.Do("wait 3");
        Assert.Equal("Game", Engine.sceneName);
    }

    // The character panel, a pick through the rewarded video, saved and worn in Game.
    [Fact]
    public void ChangeCharacter()
    {
        Play.Launch();
        Play.Do("press CrossSkipBtn", "press ChangeCharacterUI");
        Assert.Contains("Character Panel", Play.Panels);
        // Character 0 is the one in use, so its button is gray and a press on it is refused.
        Assert.Equal(Color.gray, MainSceneUI.Instance.CharacterUIButtonsImg[0].color);
        Assert.False(Host.Press("Character0"));
        Play.Do("press Character3");
        Assert.DoesNotContain("Character Panel", Play.Panels);
        Assert.Contains("ChangedCharacterSuccess", AudioSource.played);
        Assert.Equal(3, Play.Saved.chrnum);
        Assert.Equal("Character 3", MainSceneUI.Instance.currentChrObj.name);
        Play.Do("press JoinGameUI", "wait 3");
        // The pick carries into Game: mesh material, soft sprite and background all use index 3.
        Assert.Equal("Character 3", PlayerController.Instance.playerMesh.material.name);
        Assert.Equal("Character 3", PlayerController.Instance.playerSoftsprite.Sprite.name);
        Assert.Equal("Background 3", PlayerController.Instance.BG.sprite.name);
    }

    // Back from a game the rating panel shows; its button and FB-or-rate open their URLs; it closes.
    [Fact]
    public void RatingAndLinks()
    {
        Play.NewGame();
        Play.Do("press PauseBtn", "press PauseToMainBtn");
        Assert.Contains("Rating Panel", Play.Panels);
        // The default of 1 passed here means the 0 was written, not read from an unset key.
        Assert.Equal(0, PlayerPrefs.GetInt("AlreadyRated", 1));
        Play.Do("press RatingGoBtn");
        Assert.Equal(new[] { MainSceneUI.ANDROIDURL }, Application.openedURLs);
        Play.Do("press RatingCloseBtn");
        Assert.DoesNotContain("Rating Panel", Play.Panels);
        Assert.False(MainSceneUI.Instance.ratingPanelIsOn);
        Assert.True(MainSceneUI.Instance.currentChrObj != null);
        bool fb = MainSceneUI.Instance.fbOrrate[0].activeSelf;
        Play.Do(fb ? "press FBBtn" : "press RateBtn");
        Assert.Equal(fb ? MainSceneUI.FBURL : MainSceneUI.ANDROIDURL, Application.openedURLs.Last());
    }

    // The post, the image once per launch, the store link, closing, and GetIn while the count is 0.
    [Fact]
    public void CrossMarketing()
    {
        int requests = Play.Server.RequestCount;
        Play.Launch();
        // One launch makes two requests, the post and its image.
        Assert.Equal("game_id=10", Play.Server.LastPostBody);
        Assert.Equal(requests + 2, Play.Server.RequestCount);
        CrossMarketingManager cross = GameObject.Find("CrossMarketing").GetComponent<CrossMarketingManager>();
        Assert.Contains("Cross Canvas", Play.Panels);
        Assert.NotNull(cross.img.texture);
        // The character is spawned only once the cross canvas is closed.
        Assert.True(MainSceneUI.Instance.currentChrObj == null);
        Play.Do("press CrossMarketBtn");
        Assert.Equal(new[] { CrossMarketingServer.StoreUrl }, Application.openedURLs);
        Play.Do("press CrossCloseBtn");
        Assert.Equal("cm_out", cross.crossAnima.currentState);
        Assert.DoesNotContain("Cross Canvas", Play.Panels);
        Assert.True(MainSceneUI.Instance.currentChrObj != null);
        // CrossInBtn opens the canvas only while CrossMarketingCount is 0.
        Play.Do("press CrossInBtn");
        Assert.DoesNotContain("Cross Canvas", Play.Panels);
        GameManager.CrossMarketingCount = 0;
        Play.Do("press CrossInBtn");
        Assert.Contains("Cross Canvas", Play.Panels);
        // Coming back from a game shows the rating panel and not the cross canvas.
        Play.Do("press CrossSkipBtn", "press JoinGameUI", "wait 3", "press PauseBtn", "press PauseToMainBtn");
        Assert.Contains("Rating Panel", Play.Panels);
        Assert.DoesNotContain("Cross Canvas", Play.Panels);
    }

    // Five full lines of three colours, the tutorial on the first visit, TOP.
    [Fact]
    public void NewGame()
    {
        Play.Launch();
        Play.Do("press CrossSkipBtn", "press JoinGameUI", "wait 3");
        Assert.Contains("Tutorial Panel", Play.Panels);
        Assert.Equal(1, PlayerPrefs.GetInt("firstVisit"));
        Assert.Equal("TOP\n0", GameManager.Instance.TOPText.text);
        // A 7 by 13 board: rows 9 to 13 hold the five starting lines, all in the first three
        // colours.
        for (int x = 0; x < 7; x++)
        {
            for (int y = 1; y <= 13; y++)
            {
                Assert.Equal(y >= 9, Play.At(x, y) != null);
                Assert.True(y < 9 || (int)Play.At(x, y).mytype < 3);
            }
        }
        Assert.True(GameManager.isPlaying);
    }

    // Left/right, the held jellies moving along, the arrows of the free cells in the held colour.
    [Fact]
    public void Move()
    {
        Play.NewGame();
        // Play starts in column 3.
        Assert.Equal(3, Play.Column);
        Play.Do("right");
        Assert.Equal(4, Play.Column);
        Assert.Contains("PlayerMove", AudioSource.played);
        // With nothing held, 8 arrows are shown, pointing down.
        Assert.Equal(8, Arrows());
        Assert.Equal(ArrowManager.Instance.down, ArrowManager.Instance.sprites[0].sprite);
        Play.Do("shoot");
        Ball held = PlayerController.Instance.currentBalls[0];
        // Holding adds one arrow per held jelly, pointing up and tinted with the held colour.
        Assert.Equal(8 + PlayerController.Instance.currentBalls.Count, Arrows());
        Assert.Equal(ArrowManager.Instance.up, ArrowManager.Instance.sprites[0].sprite);
        Assert.Equal(ArrowManager.Instance.colors[(int)held.mytype], ArrowManager.Instance.sprites[0].color);
        Play.Do("left", "left");
        Assert.Equal(2, Play.Column);
        // The held jelly follows the player, so its x equals the column.
        Assert.Equal(2f, held.transform.position.x);
        Assert.Equal(8, Arrows());
    }

    /// <summary>
    /// Counts the arrow bodies whose objects are active.
    /// </summary>
    static int Arrows()
    {
        return ArrowManager.Instance.ArrowBody.Count(a => a.gameObject.activeSelf);
    }

    // The lowest run of one colour is taken, "x2", its cells freed.
    [Fact]
    public void Grab()
    {
        Play.NewGame();
        // The first string is row 13, so R is at 13, B at 12 and Y at 11 and 10. The Y run at 10
        // and 11 is taken, leaving B at 12.
        Play.Arrange("...R...", "...B...", "...Y...", "...Y...");
        Play.Do("shoot");
        Assert.Equal(2, PlayerController.Instance.currentBalls.Count);
        Assert.All(PlayerController.Instance.currentBalls, b => Assert.Equal(Ball.myType.type4, b.mytype));
        Assert.Equal("x2", PlayerController.Instance.currentBallsTxt.text);
        Assert.True(Play.At(3, 11) == null && Play.At(3, 10) == null);
        Assert.Equal(Ball.myType.type3, Play.At(3, 12).mytype);
        Assert.Contains("JellyGet", AudioSource.played);
    }

    // A shot pops 3 (60), the column closes up and the moved jelly chains 3 more at x2 (120), with combo and sound;
    // the count goes with the last jelly shot; a combo in the last one's fade-out stays shown.
    [Fact]
    public void ShootAndPop()
    {
        Play.NewGame();
        Play.Arrange("CP.CR.G", "CP.YB.B", "YY..B..", ".P.....");
        Play.MoveTo(3);
        Play.Do("shoot");
        Play.MoveTo(0);
        Assert.True(Host.Press("ShootBtn"));
        // Once the last held jelly has left, the count text is empty.
        Host.Run(0.2f);
        Assert.Equal("", PlayerController.Instance.currentBallsTxt.text);
        Play.EndTurn();
        // 60 for three jellies is 20 each; the chained three at x2 give 120, so 60 + 120 = 180.
        Assert.Equal(180, GameManager.Score);
        Assert.Equal("180", GameScoreText.Instance.txtObj.text);
        Assert.Equal("TOP\n180", GameManager.Instance.TOPText.text);
        Assert.Equal("2 Combo\nx\n3 Jelly", GameScoreText.Instance.comTxt.text);
        Assert.Contains("JellyPop", AudioSource.played);
        Assert.Equal(Ball.myType.type6, Play.At(0, 12).mytype);
        Assert.True(Play.At(0, 10) == null);
        Assert.True(Play.At(1, 12) == null && Play.At(1, 13) != null);
        Assert.True(Host.Press("LeftBtn") && Host.Press("ShootBtn"));
        Play.EndTurn();
        Assert.True(Host.Press("LeftBtn") && Host.Press("LeftBtn") && Host.Press("ShootBtn"));
        Play.EndTurn();
        // Two more shots pop one more group: 180 + 60 = 240.
        Assert.Equal(240, GameManager.Score);
        // Alpha 1 means the combo text is still fully shown after the last pop's fade-out.
        Assert.Equal(1f, GameScoreText.Instance.comTxt.color.a);
    }

    // A group of 6 leaves a vertical-line item; popping it clears its column.
    [Fact]
    public void ItemJellies()
    {
        Play.NewGame();
        Play.Arrange("CCCCCCC", ".YYYYYY", "...P...", "...Y...", "...Y...");
        Play.Turn(6, 0);
        Assert.Contains("ItemSpawn", AudioSource.played);
        Ball item = Play.At(5, 11);
        Assert.Equal(Ball.itemType.VerticalLine, item.myitemtype);
        Assert.Equal(Ball.myType.type4, item.mytype);
        Ball above = Play.At(5, 12);
        Play.Turn(3, 5);
        Assert.Contains("JellyVertical", AudioSource.played);
        // Unity-style == null is used so that destroyed jellies count as gone.
        Assert.True(item == null && above == null);
        // After the line clears, column 5 holds a jelly only at row 13.
        Assert.Equal(new[] { 13 }, Enumerable.Range(1, 13).Where(y => Play.At(5, y) != null));
    }

    // A new line after a turn; past line 1 the respawn panel, then game over with BEST, the count, the high score kept.
    [Fact]
    public void NewLineAndGameOver()
    {
        string folder = Play.NewGame();
        Play.Arrange(Play.Checker(2));
        // Rows 0 to 13 of column 0 are kept to follow each jelly after the new line.
        Ball[] column = Enumerable.Range(0, 14).Select(y => Play.At(0, y)).ToArray();
        // A known score gives fixed values for the report, BEST and the kept high score.
        GameManager.Score = 1230;
        Play.Turn(3, 3);
        // A new line pushes every jelly one row up, y to y - 1, and fills row 13.
        Assert.All(Enumerable.Range(2, 12), y => Assert.Same(column[y], Play.At(0, y - 1)));
        Assert.NotNull(Play.At(0, 13));
        Assert.Contains("JellySpawn", AudioSource.played);
        Play.Turn(3, 3);
        Assert.Contains("Respawn Panel", Play.Panels);
        // The score is reported as soon as No is pressed, while the shown score starts at 0 and
        // counts up to 1230 during the wait.
        string log = Play.Printed(() => Host.Press("RespawnNoBtn"));
        Assert.Contains("[PlayGames] ReportScore 1230 YOUR_LEADERBOARD_ID", log);
        Assert.Equal("0", GameManager.Instance.GameOverScore.text);
        Play.Do("wait 3");
        Assert.Contains("GameOver Panel", Play.Panels);
        Assert.DoesNotContain("Respawn Panel", Play.Panels);
        Assert.Equal("BEST 1230", GameManager.Instance.GameOverBest.text);
        Assert.Equal("1230", GameManager.Instance.GameOverScore.text);
        Assert.Equal(1230, Play.Saved.highscore);
        Play.Launch(folder);
        Play.Do("press CrossSkipBtn", "press JoinGameUI", "wait 3");
        Assert.Equal("TOP\n1230", GameManager.Instance.TOPText.text);
    }

    // RespawnYesBtn plays the video; the lowest rows go, a same-colour item comes in, play goes on.
    [Fact]
    public void RespawnByVideo()
    {
        Play.NewGame();
        Play.PlayOut();
        Assert.Contains("Respawn Panel", Play.Panels);
        Play.Do("press RespawnYesBtn");
        Assert.DoesNotContain("Respawn Panel", Play.Panels);
        Assert.True(GameManager.isPlaying);
        // After the video, rows 1 to 5 across all 7 columns hold only the new item.
        Ball[] low = Enumerable.Range(0, 7).SelectMany(x => Enumerable.Range(1, 5).Select(y => Play.At(x, y))).Where(b => b != null).ToArray();
        Ball item = Assert.Single(low);
        Assert.Equal(Ball.itemType.SameColor, item.myitemtype);
        Play.Turn(3, 3);
        Assert.True(GameManager.isPlaying);
    }

    // 330 points light emblems 0 and 1 with bubble, particle, sound and achievement; kept, they light the Main dancers.
    [Fact]
    public void Emblems()
    {
        Play.NewGame();
        Play.Arrange("CCCPCCC", ".YYYYYY", "...P...", "...P...");
        // Cleared so that GetEmblem can only come from this turn.
        AudioSource.played.Clear();
        string log = Play.Printed(() => Play.Turn(6, 0));
        Assert.Equal(330, GameManager.Score);
        // 330 points light emblems 0 and 1 only.
        Assert.Equal(new[] { true, true, false }, EmblemManager.levelperAmblem.Take(3));
        // A lit emblem is white at alpha 222/255, and an unlit one is black.
        Assert.Equal(new Color(1f, 1f, 1f, 222f / 255f), EmblemManager.Instance.Emblems[1].color);
        Assert.Equal(Color.black, EmblemManager.Instance.Emblems[2].color);
        // Only the speech bubble of emblem 1 shows, not that of emblem 0.
        Assert.True(EmblemManager.Instance.SpeakObjs[1].gameObject.activeSelf);
        Assert.False(EmblemManager.Instance.SpeakObjs[0].gameObject.activeSelf);
        Assert.Contains("GetEmblem", AudioSource.played);
        Assert.Contains(Engine.SceneObjects, go => go.name == "Emblem Particle");
        Assert.Contains("ReportProgress YOUR_ACHIEVEMENT_ID_0 100", log);
        Play.Do("press PauseBtn", "press PauseToMainBtn");
        Assert.Equal("2/20", MainSceneUI.Instance.CountTxt.text);
        Assert.True(MainSceneUI.Instance.mainDancers[1].enabled);
        Assert.False(MainSceneUI.Instance.mainDancers[2].enabled);
    }

    // The board (a horizontal item too), score and emblems saved after a turn come back on the next launch; the item still clears its row.
    [Fact]
    public void SaveAndResume()
    {
        string folder = Play.NewGame();
        Play.Arrange("CCCCCCC", ".YYYYYC", "...P.YY", "...Y...", "...Y...");
        Play.Turn(6, 0);
        Assert.Equal(Ball.itemType.HorizontalLine, Play.At(5, 11).myitemtype);
        string[] board = Host.Board().Split('\n').Skip(1).ToArray();
        Play.Launch(folder);
        Play.Do("wait 2");
        Assert.Equal("Game", Engine.sceneName);
        Assert.Equal(board, Host.Board().Split('\n').Skip(1).ToArray());
        // The item's colour comes back with the board.
        Assert.Equal(Ball.myType.type4, Play.At(5, 11).mytype);
        // 280 is the score saved with that turn.
        Assert.Equal("280", GameScoreText.Instance.txtObj.text);
        Assert.True(EmblemManager.levelperAmblem[0]);
        Ball[] row = Enumerable.Range(0, 7).Select(x => Play.At(x, 11)).ToArray();
        Play.Turn(3, 5);
        Assert.Contains("JellyHorizontal", AudioSource.played);
        Assert.All(row, b => Assert.True(b == null));
    }

    // Pause and resume, the BGM and SFX toggles with their icons kept across launches, credits and tutorial.
    [Fact]
    public void PauseAndSettings()
    {
        string folder = Play.NewGame();
        Play.Do("press PauseBtn");
        Assert.Contains("Pause Panel", Play.Panels);
        Assert.Equal(0f, Time.timeScale);
        Play.Do("press BGMBtn", "press SFXBtn");
        Assert.Equal("BGM Off", GameManager.Instance.bgmbtn.sprite.name);
        Assert.Equal("SFX Off", GameManager.Instance.sfxbtn.sprite.name);
        Play.Do("press CreditBtn");
        Assert.Contains("Credit Panel", Play.Panels);
        Play.Do("press CreditCloseBtn", "press TutorialBtn");
        Assert.Contains("Tutorial Panel", Play.Panels);
        Play.Do("press TutorialCloseBtn", "press ResumeBtn");
        // An empty Panels string means no panel is open.
        Assert.Equal("", Play.Panels);
        Assert.Equal(1f, Time.timeScale);
        Play.Launch(folder);
        // The toggles are read from prefs at launch, before Game is entered.
        Assert.False(SoundManager.BGMOn || SoundManager.SFXOn);
        Play.Do("press CrossSkipBtn", "press JoinGameUI", "wait 3");
        Assert.Equal("BGM Off", GameManager.Instance.bgmbtn.sprite.name);
        Assert.Equal("SFX Off", GameManager.Instance.sfxbtn.sprite.name);
        Play.Do("press PauseBtn", "press SFXBtn");
        Assert.Equal("SFX On", GameManager.Instance.sfxbtn.sprite.name);
        Assert.Equal(1, PlayerPrefs.GetInt("sfx"));
    }

    // PauseToMain clears the saved game; replay from game over starts afresh; HomeBtn goes to Main.
    [Fact]
    public void LeaveAGame()
    {
        Play.NewGame();
        Play.Turn(3, 3);
        Assert.Equal(1, Play.Saved.ihavesaveddata);
        Play.Do("press PauseBtn", "press PauseToMainBtn");
        Assert.Equal("Main", Engine.sceneName);
        // PauseToMain clears the saved-game flag, so the next join starts a new game.
        Assert.Equal(0, Play.Saved.ihavesaveddata);
        Assert.Equal(1f, Time.timeScale);
        Play.Do("press JoinGameUI", "wait 3");
        Play.PlayOut();
        Play.Do("press RespawnNoBtn", "press ReplayBtn", "wait 3");
        Assert.Equal("Game", Engine.sceneName);
        Assert.Equal(0, GameManager.Score);
        Assert.True(GameManager.isPlaying);
        // Row 9 is filled again, as on a fresh five-line board.
        Assert.NotNull(Play.At(0, 9));
        Play.PlayOut();
        Play.Do("press RespawnNoBtn", "press HomeBtn");
        Assert.Equal("Main", Engine.sceneName);
        Assert.Equal(0, Play.Saved.ihavesaveddata);
    }

    // Escape toggles the quit panel in Main and Game; QuitYesBtn mid-game saves and quits, stopping analytics.
    [Fact]
    public void Quit()
    {
        string folder = Play.Launch();
        Play.Do("press CrossSkipBtn", "escape");
        Assert.Contains("Quit Panel", Play.Panels);
        Play.Do("escape");
        Assert.DoesNotContain("Quit Panel", Play.Panels);
        // On the first visit the tutorial opens in Game and has to be closed before escape reaches
        // the quit panel.
        Play.Do("press JoinGameUI", "wait 3", "press TutorialCloseBtn", "escape");
        Assert.Contains("Quit Panel", Play.Panels);
        // The quit panel stops time, and closing it sets the scale back to 1.
        Assert.Equal(0f, Time.timeScale);
        Play.Do("escape");
        Assert.DoesNotContain("Quit Panel", Play.Panels);
        Assert.Equal(1f, Time.timeScale);
        string log = Play.Printed(() => Play.Do("escape", "press QuitYesBtn"));
        Assert.True(Engine.quitRequested);
        Assert.Contains("[Analytics] StopSession", log);
        Assert.Equal(1, Play.Saved.ihavesaveddata);
        // 35 is 7 columns times the 5 starting rows, a fresh board with no turn played.
        Assert.Equal(35, Play.Saved.savedballcount);
        Play.Launch(folder);
        Assert.Equal("Game", Engine.sceneName);
    }

    // Sign-in at each start (the process's second launch here); the game over's AchivementBtn and RankingBtn show achievements and leaderboard.
    [Fact]
    public void PlayGames()
    {
        Play.Launch();
        string log = Play.Printed(() =>
        {
            // NewGame is the second launch in this test, and sign-in is expected there too.
            Play.NewGame();
            Play.Do("press RankingBtn");
            Play.PlayOut();
            Play.Do("press RespawnNoBtn", "press AchivementBtn", "press RankingBtn");
        });
        Assert.True(Social.localUser.authenticated);
        Assert.Contains("[PlayGames] Authenticate", log);
        Assert.Contains("[PlayGames] ShowAchievementsUI", log);
        Assert.Equal(2, Regex.Matches(log, "ShowLeaderboardUI YOUR_LEADERBOARD_ID").Count);
    }

    // Interstitial and rewarded video set up at start, analytics session, app pause passed on, the interstitial at the 4th game over.
    [Fact]
    public void AdsAndAnalytics()
    {
        string start = Play.Printed(() => Play.NewGame());
        Assert.Contains("[Analytics] StartSession", start);
        Assert.Contains("[AdMob] LoadAd", start);
        Assert.Contains("RewardedVideoInitSuccessEvent", start);
        string pause = Play.Printed(() => Play.Do("pause", "resume"));
        Assert.Contains("[Supersonic] onPause", pause);
        Assert.Contains("[Supersonic] onResume", pause);
        for (int i = 1; i <= 4; i++)
        {
            string over = Play.Printed(() =>
            {
                Play.PlayOut();
                Play.Do("press RespawnNoBtn", "press ReplayBtn", "wait 3");
            });
            // Only the fourth game over in this loop shows the interstitial.
            Assert.Equal(i == 4, over.Contains("[AdMob] Show interstitial"));
        }
        Assert.Contains("[Analytics] StopSession", Play.Printed(Engine.Quit));
    }

    // Pop particles despawned after deadTime, dancers bouncing, PowerJelly, PopText going after 10 s.
    [Fact]
    public void Effects()
    {
        Play.Launch();
        Play.Do("press CrossSkipBtn");
        Vector3 dancer = MainSceneUI.Instance.mainDancers[0].transform.position;
        Play.Do("wait 0.3");
        Assert.NotEqual(dancer, MainSceneUI.Instance.mainDancers[0].transform.position);
        Play.Do("press JoinGameUI", "wait 3", "press TutorialCloseBtn");
        Play.Arrange("C..C...", "Y..Y...", "Y......");
        Play.Do("shoot");
        Play.MoveTo(0);
        Assert.True(Host.Press("ShootBtn"));
        // 0.6 s after the shot, three pop particles are active. One more second despawns them all.
        Host.Run(0.6f);
        GameObject[] particles = Engine.SceneObjects.Where(go => go.name == "JellyPop Particle").ToArray();
        Assert.Equal(3, particles.Count(p => p.activeSelf));
        Play.Do("wait 1");
        Assert.All(particles, p => Assert.False(p.activeSelf));
        Vector2[] before = GridManager.Instance.spawnedBallsBallScripts.Select(b => b.softObject.Joints[0].Rigidbody2D.velocity).ToArray();
        Assert.True(Host.Press("BoardBtn"));
        // BoardBtn changes the velocity of every jelly on the board.
        Assert.All(GridManager.Instance.spawnedBallsBallScripts.Select((b, i) => b.softObject.Joints[0].Rigidbody2D.velocity - before[i]), v => Assert.NotEqual(Vector2.zero, v));
        Play.Do("press PopTextBtn");
        // "60" matches three popped jellies at 20 each.
        Assert.Equal("60", GameObject.Find("Pop Text").GetComponent<PopText>().txt.text);
        Play.Do("wait 8.5");
        Assert.NotNull(GameObject.Find("Pop Text"));
        Play.Do("wait 1");
        Assert.Null(GameObject.Find("Pop Text"));
    }

    // Effects play while SFX is on and not when off; the music plays while BGM is on.
    [Fact]
    public void Sound()
    {
        Play.NewGame();
        Assert.Contains("BGM", AudioSource.played);
        Assert.True(SoundManager.Instance.bgmSource.isPlaying);
        Play.Arrange(Play.Checker(9));
        AudioSource.played.Clear();
        Play.Turn(3, 4);
        // One turn plays, in first-heard order: grab, move, shoot, then the new line's spawn.
        Assert.Equal(new[] { "JellyGet", "PlayerMove", "JellyShoot", "JellySpawn" }, AudioSource.played.Distinct());
        Play.Do("press PauseBtn", "press SFXBtn", "press ResumeBtn");
        AudioSource.played.Clear();
        Play.Turn(4, 3);
        // With SFX off, a whole turn plays no effect.
        Assert.Empty(AudioSource.played);
        Play.Do("press PauseBtn", "press BGMBtn");
        Assert.False(SoundManager.Instance.bgmSource.isPlaying);
        Play.Do("press BGMBtn");
        // Turning BGM back on plays only the music.
        Assert.Equal(new[] { "BGM" }, AudioSource.played);
        Assert.True(SoundManager.Instance.bgmSource.isPlaying);
    }
}
