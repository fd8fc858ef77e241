// The start of DJ Jelly on this machine, doing Unity's part: launches the game at the Loading scene,
// runs frames of 1/50 s, reads typed commands and prints a text view after each one.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Stands in for the Unity player: one Main loop steps the game frame by frame from console input
/// and prints a text view after every command.
/// </summary>
public static class Host
{
    public const string Help = "commands: press NAME | left | right | shoot | escape | wait SECONDS | pause | resume | view";

    public static int Main(string[] args)
    {
        CrossMarketingServer server = new CrossMarketingServer();
        // Every HttpClient created without a proxy of its own now sends its requests through the
        // local server on server.Port.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + server.Port);
        Console.WriteLine("DJ Jelly, data folder " + Application.persistentDataPath + ". " + Help);
        Launch();
        Console.WriteLine(View());
        string line;
        // The loop ends when the game requests quit or input runs out (ReadLine returns null). An
        // empty line still counts as a command and prints the help.
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null)
        {
            Console.WriteLine("> " + line);
            if (!Do(line))
            {
                Console.WriteLine(Help);
            }
            Console.WriteLine(View());
        }
        // Engine.Quit is called only when the game has not already requested it, so it also runs
        // when input ended first.
        if (!Engine.quitRequested)
        {
            Engine.Quit();
        }
        server.Stop();
        return 0;
    }

    /// <summary>Starts the game afresh at the Loading scene, its static state as a new process has it, and runs its first second.</summary>
    public static void Launch()
    {
        Engine.Reset();
        // Statics are restored after the engine reset and before scenes are registered and loaded,
        // so no scene code runs against statics left from an earlier launch.
        ResetStatics();
        Scenes.Register();
        Engine.LoadScene("Loading");
        Run(1f);
    }

    static Dictionary<FieldInfo, object> initialStatics;

    /// <summary>Puts the static fields of the game and of the outside code back as a new process has them.</summary>
    static void ResetStatics()
    {
        // The snapshot is taken once, on the first call. It holds what the static initialisers set
        // plus anything written to these fields before the first Launch.
        if (initialStatics == null)
        {
            initialStatics = new Dictionary<FieldInfo, object>();
            List<Type> types = new List<Type>(typeof(GameManager).Assembly.GetTypes());
            // From the outside code's assembly, only types outside UnityEngine namespaces are
            // kept. Types with no namespace are included.
            types.AddRange(Array.FindAll(typeof(Engine).Assembly.GetTypes(), t => t.Namespace == null || !t.Namespace.StartsWith("UnityEngine")));
            foreach (Type type in types)
            {
                // Static fields of an open generic type have no value to read, so those types are
                // skipped.
                foreach (FieldInfo f in type.IsGenericTypeDefinition ? new FieldInfo[0] : type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Constants and readonly fields are left out, so a readonly collection keeps
                    // whatever it gathered across launches.
                    if (!f.IsLiteral && !f.IsInitOnly)
                    {
                        object value = f.GetValue(null);
                        // Arrays are copied so later writes to the live array do not change the
                        // snapshot. The copy is shallow.
                        initialStatics[f] = value is Array ? ((Array)value).Clone() : value;
                    }
                }
            }
        }
        foreach (KeyValuePair<FieldInfo, object> pair in initialStatics)
        {
            object value = pair.Value;
            // Nulls, strings, delegates and value types go back exactly as recorded.
            bool shared = value == null || value is string || value is Delegate || value.GetType().IsValueType;
            // Arrays get a fresh copy of the snapshot each time. Any other object is replaced by a
            // new instance from its parameterless constructor (non-public allowed), so a list
            // comes back empty, not with its first contents. A snapshotted reference type without
            // such a constructor makes this throw.
            pair.Key.SetValue(null, shared ? value : value is Array ? ((Array)value).Clone() : Activator.CreateInstance(value.GetType(), true));
        }
    }

    public static void Run(float seconds)
    {
        // The frame count is seconds divided by the frame time, rounded: at 1/50 s frames, 1 s is
        // 50 steps and 2.5 s is 125. Zero or a negative value runs none. The loop also stops as
        // soon as the game requests quit.
        for (int i = 0; i < Mathf.RoundToInt(seconds / Time.frameTime) && !Engine.quitRequested; i++)
        {
            Engine.Step();
        }
    }

    /// <summary>Carries out one typed command, then lets a second of play go by (wait N: N seconds).</summary>
    public static bool Do(string line)
    {
        // Only the first space splits, so the argument keeps its inner spaces: "press  Pop Text"
        // gives arg "Pop Text".
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1].Trim() : "";
        float seconds = 1f;
        // left, right and shoot ignore a missing button. Only press reports one.
        switch (words[0])
        {
            case "press":
                if (!Press(arg))
                {
                    Console.WriteLine("no active, enabled button named " + arg);
                }
                break;
            case "left":
                Press("LeftBtn");
                break;
            case "right":
                Press("RightBtn");
                break;
            case "shoot":
                Press("ShootBtn");
                break;
            case "escape":
                Input.PressKey(KeyCode.Escape);
                break;
            case "wait":
                // Invariant culture means "0.5" parses under any locale. An unparsable number
                // returns false before any frame runs.
                if (!float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds))
                {
                    return false;
                }
                break;
            case "pause":
                Engine.Broadcast("OnApplicationPause", true);
                break;
            case "resume":
                Engine.Broadcast("OnApplicationPause", false);
                break;
            case "view":
                // view lets no time pass, so it prints the state left by the previous command.
                seconds = 0f;
                break;
            default:
                return false;
        }
        Run(seconds);
        return true;
    }

    public static bool Press(string name)
    {
        // GameObject.Find returns only active objects, so a hidden button counts as missing.
        GameObject go = GameObject.Find(name);
        Button button = go == null ? null : go.GetComponent<Button>();
        // Only the component's enabled flag is checked. The click goes straight to the onClick
        // listeners, with no pointer input.
        if (button == null || !button.enabled)
        {
            return false;
        }
        button.onClick.Invoke();
        return true;
    }

    public static string View()
    {
        StringBuilder view = new StringBuilder();
        view.AppendLine("scene: " + Engine.sceneName);
        if (Engine.sceneName == "Main" && MainSceneUI.Instance != null)
        {
            MainSceneUI main = MainSceneUI.Instance;
            view.AppendLine("character: " + (main.currentChrObj != null ? main.currentChrObj.name : "none") + " (chosen " + GameManager.CharacterNum + ")");
            view.AppendLine("dancers: " + main.CountTxt.text + ", shown " + Shown(main.mainDancers));
            view.AppendLine("button: " + (main.fbOrrate[0].activeSelf ? "FBBtn" : "RateBtn"));
            view.AppendLine("cross-marketing image: " + (GameObject.Find("CrossMarketing").GetComponent<CrossMarketingManager>().img.texture != null ? "loaded" : "none"));
        }
        if (Engine.sceneName == "Game" && GameManager.Instance != null)
        {
            view.Append(Board());
            PlayerController pc = PlayerController.Instance;
            if (pc != null)
            {
                view.AppendLine("player: column " + Mathf.RoundToInt(pc.transform.position.x) + ", held " + pc.currentBalls.Count + " \"" + pc.currentBallsTxt.text + "\", character " + pc.playerMesh.material.name);
            }
            int arrows = 0;
            foreach (Transform arrow in ArrowManager.Instance.ArrowBody)
            {
                arrows += arrow.gameObject.activeSelf ? 1 : 0;
            }
            view.AppendLine("arrows: " + arrows + " free cells shown, " + ArrowManager.Instance.sprites[0].sprite.name);
            view.AppendLine("score: " + GameScoreText.Instance.txtObj.text + " | " + GameManager.Instance.TOPText.text.Replace("\n", " ") + " | combo: " + GameScoreText.Instance.comTxt.text.Replace("\n", " "));
            view.AppendLine("settings: " + GameManager.Instance.bgmbtn.sprite.name + ", " + GameManager.Instance.sfxbtn.sprite.name);
            GameObject popText = GameObject.Find("Pop Text");
            view.AppendLine("pop text: " + (popText != null ? popText.GetComponent<Text>().text : "gone"));
            view.AppendLine("emblems: " + Count(EmblemManager.levelperAmblem) + " lit this game, " + Count(GameManager.GotEmblems) + " won");
            if (OpenPanels().Contains("GameOver Panel"))
            {
                view.AppendLine("game over: " + GameManager.Instance.GameOverBest.text + " | " + GameManager.Instance.GameOverScore.text);
            }
        }
        view.AppendLine("panels: " + OpenPanels());
        view.AppendLine("sounds: " + string.Join(", ", AudioSource.played));
        // Sounds are cleared once listed, so each view shows only what played since the previous
        // view.
        AudioSource.played.Clear();
        return view.ToString();
    }

    public static string OpenPanels()
    {
        List<string> open = new List<string>();
        foreach (KeyValuePair<GameObject, string> panel in Scenes.panels)
        {
            // A panel counts as open when it is active in the hierarchy and its Animator is in the
            // given state. When the state name is null, being active is enough.
            if (panel.Key != null && panel.Key.activeInHierarchy && (panel.Value == null || panel.Key.GetComponent<Animator>().currentState == panel.Value))
            {
                open.Add(panel.Key.name);
            }
        }
        return string.Join(", ", open);
    }

    /// <summary>The board from the top line (13) down to line 1: a colour letter, with v, h or s for an item jelly.</summary>
    public static string Board()
    {
        StringBuilder board = new StringBuilder();
        // Row 0 is never printed; the loop stops at row 1.
        for (int y = GridManager.Instance.maxTop; y >= 1; y--)
        {
            board.Append(y.ToString().PadLeft(2) + " |");
            for (int x = 0; x < GridManager.gridWidth; x++)
            {
                board.Append(" " + Cell(x, y));
            }
            board.AppendLine();
        }
        return board.ToString();
    }

    public static string Cell(int x, int y)
    {
        Transform t = GridManager.grid[x, y];
        if (t == null)
        {
            return ". ";
        }
        Ball ball = t.GetComponent<Ball>();
        // Each cell is two characters, colour letter then item mark, which is why an empty cell is
        // ". ". A mytype of 7 or more falls outside the letter string.
        return "RGBYPCW"[(int)ball.mytype] + " vhs"[Kind(ball.myitemtype)].ToString();
    }

    static int Kind(Ball.itemType type)
    {
        // Every other item type, plain jellies included, maps to 0, the space.
        return type == Ball.itemType.VerticalLine ? 1 : type == Ball.itemType.HorizontalLine ? 2 : type == Ball.itemType.SameColor ? 3 : 0;
    }

    static string Shown(Image[] images)
    {
        List<string> shown = new List<string>();
        for (int i = 0; i < images.Length; i++)
        {
            if (images[i].enabled)
            {
                shown.Add(i.ToString());
            }
        }
        return string.Join(" ", shown);
    }

    static int Count(bool[] flags)
    {
        int n = 0;
        foreach (bool flag in flags)
        {
            n += flag ? 1 : 0;
        }
        return n;
    }
}
