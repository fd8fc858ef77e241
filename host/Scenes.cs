// Builds the Loading, Main and Game scenes in code from the game's real classes, as Unity's scene
// files would: every field that the scripts read is set, every button is wired, art is blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Characters sizes every per-character array below, so button, image, figure, material, texture
/// and background i all belong to character i.
/// </summary>
public static class Scenes
{
    public const int Characters = 9;
    /// <summary>
    /// Colour c is cast to Ball.myType by number, so colours 0 to 6 map to the enum values 0 to 6,
    /// and Palette returns the same seven entries.
    /// </summary>
    public const int Colours = 7;
    public const int EmblemCount = 20;
    /// <summary>
    /// Twenty values rising from 100 to 80000, one per emblem index.
    /// </summary>
    public static readonly int[] EmblemLines = { 100, 300, 600, 1000, 1500, 2000, 3000, 4000, 5000, 7000, 9000, 12000, 15000, 20000, 25000, 30000, 40000, 50000, 65000, 80000 };

    /// <summary>The panels of the scene that the text view reports, with the animator state that shows an animated one.</summary>
    public static readonly Dictionary<GameObject, string> panels = new Dictionary<GameObject, string>();

    /// <summary>
    /// Must run before the first scene load, because Engine.SwitchScene looks the builder up by
    /// name. "Loading", "Main" and "Game" must match the names passed to the loaders, and any other
    /// name throws KeyNotFoundException there.
    /// </summary>
    public static void Register()
    {
        Engine.sceneBuilders["Loading"] = Loading;
        Engine.sceneBuilders["Main"] = MainMenu;
        Engine.sceneBuilders["Game"] = Game;
    }

    /// <summary>
    /// While Engine.building is set, SetActive only stores the flag. After the builder returns,
    /// SwitchScene awakens active roots and recurses into active children, so an object made
    /// inactive here is left unawakened.
    /// </summary>
    static GameObject Make(string name, Transform parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each component gets a GameObject of its own under parent, named after it; components that
    /// must share an object are added with AddComponent instead.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Every button carries an Image, which the character picker and the sound toggles fetch with
    /// GetComponent&lt;Image&gt;; a null onClick leaves the button with no listener.
    /// </summary>
    static Button Btn(string name, Transform parent, UnityAction onClick)
    {
        Button button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>
    /// Every panel is recorded in panels, but only one given a shownState gets an Animator, so a
    /// caller that adds its own Animator passes none or the object would hold two.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active, string shownState = null)
    {
        GameObject panel = Make(name, parent, active);
        panels[panel] = shownState;
        if (shownState != null)
        {
            panel.AddComponent<Animator>();
        }
        return panel;
    }

    static Sprite Art(string name)
    {
        return new Sprite(name);
    }

    /// <summary>
    /// Adds four joint children, Joints 0 to 3, each with a Rigidbody2D and Collider2D, then puts
    /// SoftSprite on go itself, where callers fetch it with GetComponent.
    /// </summary>
    static SoftObject Soft(GameObject go)
    {
        SoftObject soft = go.AddComponent<SoftObject>();
        soft.Joints = new List<SoftJoint>();
        for (int i = 0; i < 4; i++)
        {
            GameObject joint = Make("Joint " + i, go.transform);
            SoftJoint j = new SoftJoint();
            j.Rigidbody2D = joint.AddComponent<Rigidbody2D>();
            j.Collider = joint.AddComponent<Collider2D>();
            soft.Joints.Add(j);
        }
        go.AddComponent<SoftSprite>();
        return soft;
    }

    /// <summary>
    /// MakePrefab takes it out of the scene list, so it is never awakened or updated itself;
    /// Instantiate copies carry deadTime 1 over through the field copy.
    /// </summary>
    static Transform Particle(string name)
    {
        GameObject go = new GameObject(name);
        go.AddComponent<AutoSuicide>().deadTime = 1f;
        Engine.MakePrefab(go);
        return go.transform;
    }

    /// <summary>
    /// MakePrefab runs last and recurses through children, so the four joints and the Body child
    /// are prefab objects too and none is awakened.
    /// </summary>
    static Ball Jelly(string name, int colour, Ball.itemType kind)
    {
        GameObject go = new GameObject(name);
        Ball ball = go.AddComponent<Ball>();
        ball.mytype = (Ball.myType)colour;
        ball.myitemtype = kind;
        ball.softObject = Soft(go);
        ball.softSprite = go.GetComponent<SoftSprite>();
        ball.myBody = Add<BallBody>("Body", go.transform);
        Engine.MakePrefab(go);
        return ball;
    }

    static void Loading()
    {
        // Clearing first keeps panels of the scene just destroyed out of the report.
        panels.Clear();
        GameObject sound = new GameObject("SoundManager");
        SoundManager sm = sound.AddComponent<SoundManager>();
        sm.sfxSource = sound.AddComponent<AudioSource>();
        sm.bgmSource = sound.AddComponent<AudioSource>();
        // Each clip is named after its field, and AudioSource lists played clips by name, so these
        // names are what a played sound shows.
        sm.bgm = new AudioClip("BGM");
        sm.gooou = new AudioClip("Gooou");
        sm.jellySpawn = new AudioClip("JellySpawn");
        sm.jellyPop = new AudioClip("JellyPop");
        sm.jellyHorizontal = new AudioClip("JellyHorizontal");
        sm.jellyVertical = new AudioClip("JellyVertical");
        sm.jellySame = new AudioClip("JellySame");
        sm.itemSpawn = new AudioClip("ItemSpawn");
        sm.buttonPressed = new AudioClip("ButtonPressed");
        sm.changedCharacterSuccess = new AudioClip("ChangedCharacterSuccess");
        sm.getEmblem = new AudioClip("GetEmblem");
        sm.whenCanRespawn = new AudioClip("WhenCanRespawn");
        sm.whenDie = new AudioClip("WhenDie");
        sm.playerMoveSound = new AudioClip("PlayerMove");
        sm.jellyGet = new AudioClip("JellyGet");
        sm.jellyShoot = new AudioClip("JellyShoot");

        GameObject db = new GameObject("DBManager");
        // Engine awakens an object's components in the order added, so SimpleSQLManager's Awake
        // runs before DBManager's.
        db.AddComponent<SimpleSQL.SimpleSQLManager>();
        db.AddComponent<DBManager>();

        GameObject ads = new GameObject("ADSManager");
        ads.AddComponent<ADSManager>().analytics = ads.AddComponent<GoogleAnalyticsV3>();

        new GameObject("SocialPlatformManager").AddComponent<SocialPlatformManager>();
        new GameObject("LoadingScene").AddComponent<LoadingScene>();
    }

    static void MainMenu()
    {
        panels.Clear();
        // Every UI element hangs under this Canvas root, so awakening the root after the build
        // reaches them all; CrossMarketing is the only other root left in the scene.
        GameObject canvas = new GameObject("Canvas");
        Transform ui = canvas.transform;
        MainSceneUI main = canvas.AddComponent<MainSceneUI>();

        // "Game" must match a key that Register gave Engine.sceneBuilders.
        main.JoinGameUI = Btn("JoinGameUI", ui, () => main.ChangeScene("Game"));
        main.ChangeCharacterUI = Btn("ChangeCharacterUI", ui, () =>
        {
            main.CharacterChoosePopup(true);
            main.SetSelectedChr();
        });
        main.CountTxt = Add<Text>("CountTxt", ui);
        main.loadingPanel = Panel("Loading Panel", ui, false);

        main.CharacterPanel = Panel("Character Panel", ui, false);
        Transform chrPanel = main.CharacterPanel.transform;
        Btn("CharacterCloseBtn", chrPanel, () => main.CharacterChoosePopup(false));
        main.ChangeCharacterUIButtons = new Button[Characters];
        main.CharacterUIButtonsImg = new Image[Characters];
        for (int i = 0; i < Characters; i++)
        {
            main.ChangeCharacterUIButtons[i] = Btn("Character" + i, chrPanel, null);
            // Image i is the Image that Btn put on button i, not a separate object.
            main.CharacterUIButtonsImg[i] = main.ChangeCharacterUIButtons[i].GetComponent<Image>();
        }
        main.checkImg = Add<Image>("Check", chrPanel);

        main.ratingPanel = Panel("Rating Panel", ui, false);
        SetOffObject ratingOff = main.ratingPanel.AddComponent<SetOffObject>();
        Btn("RatingGoBtn", main.ratingPanel.transform, main.GoRating);
        // The lambda captures ratingOff, running SetOffRatingPanel and then its OFfff on each
        // close.
        Btn("RatingCloseBtn", main.ratingPanel.transform, () =>
        {
            main.SetOffRatingPanel();
            ratingOff.OFfff();
        });

        main.quitPanel = Panel("Quit Panel", ui, false);
        Btn("QuitYesBtn", main.quitPanel.transform, main.QuitGame);
        Btn("QuitNoBtn", main.quitPanel.transform, () => main.ShowQuitPanel(false));

        // Index 0 holds the FB button's object and index 1 the Rate button's.
        main.fbOrrate = new GameObject[] { Btn("FBBtn", ui, main.GoFB).gameObject, Btn("RateBtn", ui, main.GoRating).gameObject };

        main.mainChrs = new Transform[Characters];
        for (int i = 0; i < Characters; i++)
        {
            // Each figure is built as a root with a soft body, then MakePrefab takes it and its
            // joints out of the scene; mainChrs keeps only the transforms.
            GameObject chr = new GameObject("Character " + i);
            chr.AddComponent<MainSceneCharacter>().softObj = Soft(chr);
            Engine.MakePrefab(chr);
            main.mainChrs[i] = chr.transform;
        }
        main.mainDancers = new Image[EmblemCount];
        for (int i = 0; i < EmblemCount; i++)
        {
            main.mainDancers[i] = Add<Image>("Dancer " + i, ui);
            main.mainDancers[i].gameObject.AddComponent<DancerBounce>();
        }

        GameObject cross = new GameObject("CrossMarketing");
        CrossMarketingManager cm = cross.AddComponent<CrossMarketingManager>();
        // The canvas is an inactive child of Canvas, not of the CrossMarketing object, and gets no
        // Animator from Panel since no state is passed.
        cm.crossCanvas = Panel("Cross Canvas", ui, false);
        cm.crossAnima = cm.crossCanvas.AddComponent<Animator>();
        cm.img = Add<RawImage>("Cross Image", cm.crossCanvas.transform);
        SetOffObject crossOff = cm.crossCanvas.AddComponent<SetOffObject>();
        Btn("CrossMarketBtn", cm.crossCanvas.transform, cm.GoMarket);
        Btn("CrossCloseBtn", cm.crossCanvas.transform, () =>
        {
            cm.UIOut();
            cm.SetOff();
        });
        // Skip runs OFfff alone; close runs UIOut and then SetOff.
        Btn("CrossSkipBtn", cm.crossCanvas.transform, crossOff.OFfff);
        Btn("CrossInBtn", ui, cm.GetIn);
    }

    /// <summary>
    /// Canvas carries GameManager, GameScoreText, the texts, panels and buttons; the grid, player,
    /// arrow, emblem and particle managers and the Balls root are built beside it.
    /// </summary>
    static void Game()
    {
        panels.Clear();
        GameObject canvas = new GameObject("Canvas");
        Transform ui = canvas.transform;
        GameManager gm = canvas.AddComponent<GameManager>();
        gm.ac = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        // Index 0 is the Off sprite and 1 the On sprite in both arrays.
        gm.sfxsprite = new Sprite[] { Art("SFX Off"), Art("SFX On") };
        gm.bgmsprite = new Sprite[] { Art("BGM Off"), Art("BGM On") };
        gm.TOPText = Add<Text>("TOP Text", ui);
        Add<Text>("Score Text", ui);
        Add<Text>("ComboText", ui);

        gm.MainPanel = Make("Main Panel", ui);
        gm.InGame_Panel = Make("InGame Panel", ui);
        Btn("PauseBtn", gm.InGame_Panel.transform, () => gm.SetPause(true));

        // These two panels start active, each with an Animator, and panels records Panel_In and
        // Panel_SideIn as the states that show them.
        gm.GameOverPanel = Panel("GameOver Panel", ui, true, "Panel_In");
        Transform over = gm.GameOverPanel.transform;
        gm.GameOverBest = Add<Text>("GameOver Best", over);
        gm.GameOverScore = Add<Text>("GameOver Score", over);
        Btn("ReplayBtn", over, gm.ReRoadScene);
        Btn("HomeBtn", over, gm.LoadMainScene);
        Btn("AchivementBtn", over, null);
        Btn("RankingBtn", over, null);

        gm.InGame_RespawnPanel = Panel("Respawn Panel", ui, true, "Panel_SideIn");
        Btn("RespawnYesBtn", gm.InGame_RespawnPanel.transform, null);
        Btn("RespawnNoBtn", gm.InGame_RespawnPanel.transform, gm.NonStaticGameFinished);

        gm.InGame_PausePanel = Panel("Pause Panel", ui, false);
        Transform pause = gm.InGame_PausePanel.transform;
        Btn("ResumeBtn", pause, () => gm.SetPause(false));
        Btn("PauseToMainBtn", pause, gm.PauseToMain);
        gm.BGMContollBtn = Btn("BGMBtn", pause, gm.PauseBGMContorl);
        gm.bgmbtn = gm.BGMContollBtn.GetComponent<Image>();
        gm.SFXContollBtn = Btn("SFXBtn", pause, gm.PauseSFXContorl);
        gm.sfxbtn = gm.SFXContollBtn.GetComponent<Image>();
        Btn("CreditBtn", pause, () => gm.PopupCredit(true));
        gm.Tutorial = Btn("TutorialBtn", pause, () => gm.PopupTutorial(true));

        gm.InGame_CreditPanel = Panel("Credit Panel", ui, false);
        Btn("CreditCloseBtn", gm.InGame_CreditPanel.transform, () => gm.PopupCredit(false));
        gm.InGame_TutorialPanel = Panel("Tutorial Panel", ui, false);
        Btn("TutorialCloseBtn", gm.InGame_TutorialPanel.transform, () => gm.PopupTutorial(false));
        gm.LoadingPanel = Panel("Loading Panel", ui, false);
        gm.quitPanel = Panel("Quit Panel", ui, false);
        Btn("QuitYesBtn", gm.quitPanel.transform, gm.QuitGame);
        Btn("QuitNoBtn", gm.quitPanel.transform, () => gm.ShowQuitPanel(false));

        GameScoreText score = canvas.AddComponent<GameScoreText>();
        // Palette returns a new array per call, so GameScoreText and ArrowManager never share one.
        score.colors = Palette();

        GameObject popText = Make("Pop Text", ui);
        PopText pop = popText.AddComponent<PopText>();
        popText.AddComponent<Text>();
        // GameManager.Score is read on each click, inside the lambda, not when the scene is built.
        Btn("PopTextBtn", ui, () => pop.GetText(GameManager.Score));

        GameObject grid = new GameObject("GridManager");
        GridManager gridManager = grid.AddComponent<GridManager>();
        gridManager.maxTop = 13;
        gridManager.maxLeft = -1;
        gridManager.maxRight = 7;
        gridManager.maxBottom = 0;
        gridManager.howManyLineToSpawn = 5;
        gridManager.howManyToKillWhenRespawn = 5;
        gridManager.ballParent = Make("Balls", null).transform;
        gridManager._ballPrefabs = new Transform[Colours];
        for (int c = 0; c < Colours; c++)
        {
            gridManager._ballPrefabs[c] = Jelly("Jelly " + c, c, Ball.itemType.Normal).transform;
        }
        // Item list k follows this order (0 vertical, 1 horizontal, 2 same colour) and holds one
        // prefab per colour, so 3 × 7 = 21 item prefabs join the 7 normal ones.
        Ball.itemType[] kinds = { Ball.itemType.VerticalLine, Ball.itemType.HorizontalLine, Ball.itemType.SameColor };
        gridManager._ballitemList = new GridManager.items[kinds.Length];
        for (int k = 0; k < kinds.Length; k++)
        {
            gridManager._ballitemList[k] = new GridManager.items();
            gridManager._ballitemList[k].itemList = new Transform[Colours];
            for (int c = 0; c < Colours; c++)
            {
                gridManager._ballitemList[k].itemList[c] = Jelly("Item " + kinds[k] + " " + c, c, kinds[k]).transform;
            }
        }
        Btn("BoardBtn", ui, gridManager.PowerJelly);

        GameObject player = new GameObject("Player");
        PlayerController pc = player.AddComponent<PlayerController>();
        pc.ballShotSpd = 5f;
        pc.playerSoftObj = Soft(player);
        pc.playerSoftsprite = player.GetComponent<SoftSprite>();
        pc.playerMesh = player.AddComponent<MeshRenderer>();
        pc.currentBallsTxt = Add<TextMesh>("Held Text", player.transform);
        pc.BG = Add<SpriteRenderer>("BG", null);
        pc.playerMaterials = new Material[Characters];
        pc.playerTextures = new Texture2D[Characters];
        pc.chrBGS = new Sprite[Characters];
        for (int i = 0; i < Characters; i++)
        {
            pc.playerMaterials[i] = new Material("Character " + i);
            // Texture2D's constructor takes no name, so the name is set afterwards to match
            // material i.
            pc.playerTextures[i] = new Texture2D(1, 1);
            pc.playerTextures[i].name = "Character " + i;
            pc.chrBGS[i] = Art("Background " + i);
        }
        pc.joyPad = Make("JoyPad", ui, false);
        Btn("LeftBtn", pc.joyPad.transform, () => pc.NewMove(false));
        Btn("RightBtn", pc.joyPad.transform, () => pc.NewMove(true));
        Btn("ShootBtn", pc.joyPad.transform, pc.MobileShoot);

        GameObject arrows = new GameObject("ArrowManager");
        ArrowManager am = arrows.AddComponent<ArrowManager>();
        // ArrowBody[i] is the transform of sprites[i], so both arrays address the same thirteen
        // children of ArrowManager.
        am.ArrowBody = new Transform[13];
        am.sprites = new SpriteRenderer[13];
        for (int i = 0; i < 13; i++)
        {
            am.sprites[i] = Add<SpriteRenderer>("Arrow " + i, arrows.transform);
            am.ArrowBody[i] = am.sprites[i].transform;
        }
        am.up = Art("Arrow Up");
        am.down = Art("Arrow Down");
        am.colors = Palette();
        am.nullColor = Color.gray;

        GameObject emblems = new GameObject("EmblemManager");
        EmblemManager em = emblems.AddComponent<EmblemManager>();
        em.Emblems = new SpriteRenderer[EmblemCount];
        em.SpeakObjs = new SpriteRenderer[EmblemCount];
        // The array is cloned because readonly guards only the reference, not the elements.
        // Without the clone, changes through emblemReferenceLine would write into EmblemLines and
        // carry over to a later Game scene.
        em.emblemReferenceLine = (int[])EmblemLines.Clone();
        for (int i = 0; i < EmblemCount; i++)
        {
            em.Emblems[i] = Add<SpriteRenderer>("Emblem " + i, emblems.transform);
            // Each speech renderer is a child of its emblem and starts inactive, so
            // GameObject.Find skips it until it is shown.
            em.SpeakObjs[i] = Add<SpriteRenderer>("Speak " + i, em.Emblems[i].transform);
            em.SpeakObjs[i].gameObject.SetActive(false);
        }

        ParticleManager particles = new GameObject("ParticleManager").AddComponent<ParticleManager>();
        particles.jellyparticleObj = Particle("JellyPop Particle");
        particles.itemSpawnObj = Particle("ItemSpawn Particle");
        particles.ParticleSame = Particle("Same Particle");
        particles.ParticleVertical = Particle("Vertical Particle");
        particles.ParticleHorizontal = Particle("Horizontal Particle");
        particles.EmblemParticle = Particle("Emblem Particle");
    }

    /// <summary>
    /// A fresh seven-entry array on each call: red, green, blue, yellow, magenta, cyan, white, one
    /// per colour index.
    /// </summary>
    static Color[] Palette()
    {
        return new Color[] { new Color(1f, 0f, 0f), new Color(0f, 1f, 0f), new Color(0f, 0f, 1f), new Color(1f, 1f, 0f), new Color(1f, 0f, 1f), new Color(0f, 1f, 1f), Color.white };
    }
}
