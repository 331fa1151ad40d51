/*
 * Checks the online client against a local server on 127.0.0.1. Each send command pushes a JSON
 * message whose t field names its kind. The tests check what each kind does to the scene, players,
 * hats, clock and labels. LoggedIn logs the client in and adds two other players. One test reads
 * what the client sent through Host.Server.Received. Another writes framed bytes in pieces to
 * check that the client joins data across reads.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

// The client connected over 127.0.0.1 to the game-server stand-in.
public class OnlineTests
{
    // Logged in as player 7 in room 3, with players 8 (amy) and 9 (cai) in the game.
    private static Session LoggedIn(params string[] commands)
    {
        // The first login carries the client's own id and room. The next two carry only an id and
        // a name n, which makes them other players.
        return new Session(new[]
        {
            "frames 3", "send {\"t\":\"login\",\"p\":7,\"roomid\":3}", "frames 3",
            "send {\"t\":\"login\",\"p\":8,\"n\":\"amy\"}", "send {\"t\":\"login\",\"p\":9,\"n\":\"cai\"}", "frames 3",
        }.Concat(commands).ToArray());
    }

    [Fact]
    public void LoginsEnterTheGameAndAddThePlayers()
    {
        using Session session = LoggedIn();
        Assert.Equal("Game", Application.loadedLevelName);
        // The first login's p becomes the local player's gameId.
        Assert.Equal(7, Global.mySelf.gameId);
        Assert.Equal(3, Global.roomid);
        Assert.Equal("amy", Session.Label("8/playerName"));
        Assert.Equal("cai", Global.AllPlayerData[9].nickName);
    }

    [Fact]
    public void PositionAndMoveMessagesReachEveryOtherPlayer()
    {
        using Session session = LoggedIn("send {\"t\":\"p\",\"p\":[{\"p\":8,\"x\":3,\"y\":4},{\"p\":9,\"x\":-2,\"y\":1}]}", "frames 2");
        // A p message lists several players; each one's x and y go to the matching Other/<id>
        // object, with z at 0.
        GameObject amy = GameObject.Find("Other/8"), cai = GameObject.Find("Other/9");
        Assert.Equal(new Vector3(3, 4, 0), amy.transform.position);
        Assert.Equal(new Vector3(-2, 1, 0), cai.transform.position);

        // For an other player, jump fires the trigger with an upward force of 500 and facetol
        // flips the sprite. Throw creates a thrown hat one unit above the thrower: (3, 5) for amy
        // at (3, 4).
        session.Run("send {\"t\":\"move\",\"p\":8,\"a\":\"jump\"}", "send {\"t\":\"move\",\"p\":9,\"a\":\"facetol\"}", "send {\"t\":\"move\",\"p\":8,\"a\":\"throw\"}", "frames 4");
        Assert.Equal("jump", amy.GetComponent<Animator>().trigger);
        Assert.Equal(500, amy.GetComponent<Rigidbody2D>().force.y);
        Assert.True(cai.GetComponent<SpriteRenderer>().flipX);
        Assert.Contains(Object.FindObjectsOfType<hatGameobject>(), h => h.isCast && h.transform.position.x == 3 && h.transform.position.y == 5);
    }

    [Fact]
    public void HatMessagesCreateAndRemoveHats()
    {
        using Session session = LoggedIn("send {\"t\":\"hat\",\"h\":1000,\"x\":5,\"y\":6}", "frames 2");
        // A hat message without p creates that id at x and y, with z fixed at -5.
        GameObject hat = GameObject.Find("HatController").GetComponent<HatController>().GetHatDictionary()[1000];
        Assert.Equal(new Vector3(5, 6, -5), hat.transform.position);

        // The same id sent with p removes it: the object is destroyed and its key dropped.
        session.Run("send {\"t\":\"hat\",\"h\":1000,\"p\":8,\"x\":0}", "frames 2");
        Assert.True(hat == null);
        Assert.False(GameObject.Find("HatController").GetComponent<HatController>().GetHatDictionary().ContainsKey(1000));

        // The server's ids can be ones the client has spawned (1) or will spawn (30).
        session.Run("send {\"t\":\"hat\",\"h\":1,\"x\":5,\"y\":6}", "send {\"t\":\"hat\",\"h\":30,\"x\":7,\"y\":8}", "frames 200");
        // After 200 frames the server's positions stand, the total is still 51, only one object is
        // named 1, and no exception reaches the output.
        Dictionary<int, GameObject> hats = GameObject.Find("HatController").GetComponent<HatController>().GetHatDictionary();
        Assert.Equal(new Vector3(5, 6, -5), hats[1].transform.position);
        Assert.Equal(new Vector3(7, 8, -5), hats[30].transform.position);
        Assert.Equal(51, hats.Count);
        Assert.Single(Object.FindObjectsOfType<hatGameobject>(), h => h.name == "1");
        Assert.DoesNotContain("Exception", session.Output.ToString());
    }

    [Fact]
    public void InfoMessagesSetTheClockAndEveryPlayersHats()
    {
        using Session session = LoggedIn("send {\"t\":\"i\",\"r\":125,\"i\":[{\"p\":8,\"n\":\"amy\",\"hg\":2,\"hp\":1,\"x\":3,\"y\":4},"
            + "{\"p\":10,\"n\":\"dan\",\"hg\":3,\"hp\":0,\"x\":1,\"y\":1},{\"p\":7,\"n\":\"bob\",\"hg\":1,\"hp\":2,\"x\":0,\"y\":0}]}", "frames 2");
        // An i message sets the clock from r, shown as 2:05 for 125 seconds. Each entry sets a
        // name and hg as worn hats. Unknown id 10 is added, and own id 7 updates the local player:
        // hp 2 owned, hg 1 worn.
        Assert.Equal("剩余时间：2:05", Session.Label("Canvas/showTime"));
        Assert.Equal("顶着:2", Session.Label("8/playerWore"));
        Assert.Equal(2, Global.AllPlayerData[8].greenHatNum);
        Assert.Equal("dan", Session.Label("10/playerName"));
        Assert.Equal(3, Global.AllPlayerData[10].greenHatNum);
        Assert.Equal("拥有:2", Session.Label("player/playerHave"));
        Assert.Equal(1, Global.mySelf.greenHatNum);
    }

    [Fact]
    public void OutErrAndFinishMessages()
    {
        using Session session = LoggedIn("send {\"t\":\"out\",\"p\":9}", "send {\"t\":\"err\",\"c\":\"房间已满\"}", "frames 3");
        // An out message removes player 9's object and data. The jump delegate's invocation list
        // then matches the OtherPlayerController objects left. An err message shows its c text in
        // a tip.
        Assert.Null(GameObject.Find("Other/9"));
        Assert.False(Global.AllPlayerData.ContainsKey(9));
        Assert.Equal(Object.FindObjectsOfType<OtherPlayerController>().Length, InitDelegate.PlayerJumpDel.GetInvocationList().Length);
        Assert.Equal("房间已满", Session.Label("Canvas/tip(Clone)"));

        // With amy set to four worn hats, a finish message ends the round at once and names her in
        // the over panel.
        Global.AllPlayerData[8].greenHatNum = 4;
        session.Run("send {\"t\":\"finish\"}", "frames 2");
        Assert.Contains("amy", Session.Label("Canvas/OverPanel/OverStr"));
    }

    [Fact]
    public void TheClientSendsItsPositionAndFacing()
    {
        using Session session = LoggedIn("frames 6", "press leftButton", "frames 1", "release leftButton", "press rightButton", "frames 1", "release rightButton");
        // The sleep gives the outgoing messages time to reach the server before Received is read.
        // They must include the start position (0, 0), a facetol and exactly one facetor.
        Thread.Sleep(200);
        string[] received = Host.Server.Received().ToArray();
        Assert.Contains("{\"t\":\"p\",\"x\":0,\"y\":0}", received);
        Assert.Contains("{\"t\":\"move\",\"a\":\"facetol\"}", received);
        Assert.Single(received, "{\"t\":\"move\",\"a\":\"facetor\"}");
    }

    [Fact]
    public void MessagesInOneReadAreAllHandledAndNonJsonIsSkipped()
    {
        using Session session = LoggedIn();
        // Three messages go out together; the non-JSON one is skipped and both hats after it are
        // still created.
        Host.Send("not json", "{\"t\":\"hat\",\"h\":1001,\"x\":1,\"y\":1}", "{\"t\":\"hat\",\"h\":1002,\"x\":2,\"y\":2}");
        session.Run("frames 3");
        Assert.True(GameObject.Find("HatController").GetComponent<HatController>().GetHatDictionary().Keys.Intersect(new[] { 1001, 1002 }).Count() == 2);

        // Frames split inside a length and inside a body.
        byte[] frames = GameServer.Frames("{\"t\":\"hat\",\"h\":1003,\"x\":3,\"y\":3}", "{\"t\":\"hat\",\"h\":1004,\"x\":4,\"y\":4}");
        // Each piece is followed by 100 ms, so it likely arrives as a read of its own and the
        // client must carry partial data over to the next read.
        foreach (System.Range part in new[] { ..2, 2..20, 20..37, 37.. })
        {
            Host.Server.Write(frames[part]);
            Thread.Sleep(100);
        }
        session.Run("frames 3");
        // Both hats appear only if the pieces were joined back into whole messages.
        Assert.True(GameObject.Find("HatController").GetComponent<HatController>().GetHatDictionary().Keys.Intersect(new[] { 1003, 1004 }).Count() == 2);
    }
}
