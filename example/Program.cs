// The start: a console host doing the engine's part for the game's scripts. It builds the scenes' objects
// in code, starts the game-server stand-in on 127.0.0.1 and plays the commands read from standard input
// (README). Unity itself is not rebuilt: the scripts run on the stand-in in stubs/UnityEngine.
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Created in Start; MenuScene hands its port to InitSocket, Send pushes frames through it, and
    /// Show drains what it received.
    /// </summary>
    public static GameServer Server;
    /// <summary>
    /// These are prefabs that Engine.Prefab took out of the scene, so Find and the frames skip
    /// them; the scene builders pass them to the scripts, which clone them.
    /// </summary>
    private static GameObject hat, player, wall, tip, rankRow;

    /// <summary>
    /// Runs Start, then one Command per input line until end of input, when ReadLine returns null;
    /// Stop then gives the scripts OnApplicationQuit before the server closes.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Command(line);
        }
        Stop();
    }

    public static void Start()
    {
        // Reset comes first because it clears Scenes and Assets as well as the objects, so a
        // second Start begins empty.
        Engine.Reset();
        Server = new GameServer();
        hat = Engine.Prefab(new GameObject("hat"));
        hat.AddComponent<SpriteRenderer>();
        hat.AddComponent<PolygonCollider2D>();
        hat.AddComponent<Rigidbody2D>();
        hat.AddComponent<hatGameobject>();
        // Registered under that key so that Resources.Load with that path returns the hat prefab.
        Engine.Assets["hat-sheet0"] = hat;
        // Player needs hat set first, since it hands hat to PlayerController; the order of these
        // lines keeps that.
        player = Engine.Prefab(Player());
        wall = Engine.Prefab(new GameObject("wall") { tag = "red_a" });
        wall.AddComponent<BoxCollider2D>();
        tip = Engine.Prefab(new GameObject("tip"));
        // The Text added to the tip object is the one showMessageTips writes to.
        tip.AddComponent<showMessageTips>().showText = tip.AddComponent<Text>();
        rankRow = Engine.Prefab(new GameObject("rankRow"));
        rankRow.AddComponent<Text>();
        Engine.Scenes["bootstrap"] = () => new GameObject("StartGame").AddComponent<StartGame>();
        Engine.Scenes["Menu"] = MenuScene;
        Engine.Scenes["Game"] = GameScene;
        // This only marks the bootstrap scene as pending: nothing is built or run until the first
        // frame, so input has to begin with a frames command.
        Application.LoadLevel("bootstrap");
    }

    public static void Stop()
    {
        Engine.Quit();
        Server.Stop();
    }

    /// <summary>
    /// Menu and InitSocket get the same tip prefab; the socket is pointed at Server's port on
    /// loopback, which the listener picked when it started.
    /// </summary>
    private static void MenuScene()
    {
        GameObject canvas = new GameObject("Canvas");
        Menu menu = new GameObject("Menu").AddComponent<Menu>();
        menu.bg = Child(canvas, "Image");
        menu.bg.AddComponent<Image>();
        menu.NameInputField = Child(canvas, "NameInputField").AddComponent<InputField>();
        menu.RoomInputField = Child(canvas, "RoomInputField").AddComponent<InputField>();
        menu.tip = tip;
        InitSocket socket = new GameObject("InitSocket").AddComponent<InitSocket>();
        socket.tip = tip;
        socket.serverIp = "127.0.0.1";
        socket.serverPort = Server.Port;
        OtherPlayerEnter room = new GameObject("playerRoom").AddComponent<OtherPlayerEnter>();
        room.PlayerGameObject = player;
        room.HatGameObject = hat;
    }

    private static void GameScene()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        GameObject canvas = new GameObject("Canvas");
        GameUI ui = canvas.AddComponent<GameUI>();
        // This Text also becomes GameController's clock below, so GameController starts from this
        // text.
        Text showTime = Child(canvas, "showTime").AddComponent<Text>();
        showTime.text = "剩余时间 05:00";
        ui.ranklist = Child(canvas, "ranklist");
        ui.RankListItem = rankRow;
        ui.OverPanel = Child(canvas, "OverPanel");
        // Inactive, so GameObject.Find and FindObjectsOfType skip the panel and its OverStr child
        // until a script activates it, and show lists no OverStr text meanwhile.
        ui.OverPanel.SetActive(false);
        ui.OverStr = Child(ui.OverPanel, "OverStr").AddComponent<Text>();
        ui.roomStr = Child(canvas, "roomStr").AddComponent<Text>();
        Child(canvas, "leftButton").AddComponent<TimeBtnDown>();
        Child(canvas, "rightButton").AddComponent<TimeBtnDown>();
        // This is a fresh player built in the scene, not the prefab held in the player field;
        // commands find it by the name "player".
        ui.player = Player();
        ui.HatGameObject = hat;
        new GameObject("HatController").AddComponent<HatController>().hat = hat;
        GameObject map = new GameObject("map");
        map.AddComponent<InitMap>().mapPre = new[] { wall };
        map.AddComponent<GameController>().time = showTime;
        // PlayerObject looks other players up by the path Other/<id>, so they are matched only as
        // children of this object.
        new GameObject("Other");
        new GameObject("ads").AddComponent<ADSManager>();
    }

    /// <summary>
    /// Three TextMesh children carry the labels; Show prints them as player/playerName and so on.
    /// </summary>
    private static GameObject Player()
    {
        GameObject gameObject = new GameObject("player") { tag = "Player" };
        gameObject.AddComponent<PlayerController>().hat = hat;
        gameObject.AddComponent<SpriteRenderer>();
        gameObject.AddComponent<Animator>();
        gameObject.AddComponent<Rigidbody2D>();
        gameObject.AddComponent<BoxCollider2D>();
        foreach (string label in new[] { "playerName", "playerHave", "playerWore" })
        {
            Child(gameObject, label).AddComponent<TextMesh>();
        }
        return gameObject;
    }

    /// <summary>
    /// Setting parent moves the child out of the scene roots into the parent's children; the new
    /// child's world position stays at the origin.
    /// </summary>
    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    // "player" or a player id.
    private static GameObject PlayerObject(string id) => GameObject.Find(id == "player" ? id : "Other/" + id);

    public static void Command(string line)
    {
        // At most three words, so the last one keeps its spaces: "type NameInputField Bob Smith"
        // gives words[2] "Bob Smith".
        string[] words = line.Trim().Split(' ', 3);
        try
        {
            switch (words[0])
            {
                case "frames":
                    // Each frame adds 1/30 s to Time.time, so "frames 30" is one second of game
                    // time.
                    for (int i = int.Parse(words[1]); i > 0; i--) Engine.Frame();
                    break;
                case "type":
                    GameObject.Find(words[1]).GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
                    break;
                case "click":
                    // This works like a button's click binding: each behaviour on an active object
                    // whose type has a public method of that name has it called with no arguments;
                    // the others are passed over.
                    foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
                    {
                        b.GetType().GetMethod(words[1])?.Invoke(b, null);
                    }
                    break;
                case "press":
                    // The event reaches only the first component on that object that takes
                    // pointer-down; press and release pair up for a hold.
                    GameObject.Find(words[1]).GetComponent<IPointerDownHandler>().OnPointerDown(new PointerEventData());
                    break;
                case "release":
                    GameObject.Find(words[1]).GetComponent<IPointerUpHandler>().OnPointerUp(new PointerEventData());
                    break;
                case "touch":
                    // "touch player 3" makes the local player collide with the hat under key 3 in
                    // HatController's dictionary; an unknown key throws and is printed below.
                    GameObject touched = GameObject.Find("HatController").GetComponent<HatController>().GetHatDictionary()[int.Parse(words[2])];
                    PlayerObject(words[1]).SendMessage("OnCollisionEnter2D", new Collision2D(touched));
                    break;
                case "hit":
                    // The last thrown hat found is used; if there is none, Last throws and the
                    // catch prints it.
                    hatGameobject thrown = Object.FindObjectsOfType<hatGameobject>().Last(h => h.isCast);
                    thrown.gameObject.SendMessage("OnTriggerEnter2D", PlayerObject(words[1]).GetComponent<Collider2D>());
                    break;
                case "send":
                    // This takes the rest of the line rather than words[1], so JSON with spaces
                    // stays whole and goes out as one frame.
                    Send(line.Trim().Substring(4).Trim());
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Console.WriteLine("unknown command: " + line);
                    break;
            }
        }
        catch (Exception e)
        {
            // Reflection calls wrap a script's exception, so the inner one is printed when there
            // is one.
            Console.WriteLine(e.InnerException ?? e);
        }
    }

    // The game-server stand-in sends the messages in one write.
    public static void Send(params string[] messages)
    {
        // SuperSocket.ClientEngine 0.9.0 loses a connect that completes at once, as one to 127.0.0.1 now
        // and then does: that session never connects. Such a session is connected again first.
        InitSocket socket = Object.FindObjectsOfType<InitSocket>().FirstOrDefault();
        // Polls every 10 ms, up to 500 times (about 5 s), until the socket has a local endpoint,
        // and reconnects on every 100th try; with no InitSocket in the scene the loop does not
        // run.
        for (int wait = 1; socket && socket.GetSocket().LocalEndPoint == null && wait <= 500; wait++)
        {
            Thread.Sleep(10);
            if (wait % 100 == 0)
            {
                socket.ReConnect();
                Thread.Sleep(50);
            }
        }
        // Server.Write itself waits up to 5 s for a client to connect.
        Server.Send(messages);
        // The client reads on its own thread: give the frames time to arrive.
        Thread.Sleep(100);
    }

    private static void Show()
    {
        // Lets frames already sent reach the client's reading thread before the state is printed.
        Thread.Sleep(100);
        Console.WriteLine("scene " + Application.loadedLevelName);
        foreach (Text text in Object.FindObjectsOfType<Text>())
        {
            Console.WriteLine("  " + text.name + ": " + text.text);
        }
        foreach (TextMesh text in Object.FindObjectsOfType<TextMesh>())
        {
            Console.WriteLine("  " + text.transform.parent.name + "/" + text.name + ": " + text.text);
        }
        foreach (Component p in Object.FindObjectsOfType<PlayerController>().Concat<Component>(Object.FindObjectsOfType<OtherPlayerController>()))
        {
            Console.WriteLine("  " + p.name + " at (" + p.transform.position.x.ToString("0.##") + ", " + p.transform.position.y.ToString("0.##") + ") facing "
                + (p.GetComponent<SpriteRenderer>().flipX ? "left" : "right") + ", last animation " + (p.GetComponent<Animator>().trigger ?? "none"));
        }
        // Only hats without a parent count, so a hat held as a child of another object is left
        // out.
        hatGameobject[] hats = Object.FindObjectsOfType<hatGameobject>().Where(h => h.transform.parent == null).ToArray();
        Console.WriteLine("  hats in the world: " + hats.Count(h => !h.isCast) + ", thrown and flying: " + hats.Count(h => h.isCast));
        // Received empties the server's list, so each show prints only the frames that arrived
        // since the previous one.
        foreach (string frame in Server.Received())
        {
            Console.WriteLine("  server got " + frame);
        }
    }
}
