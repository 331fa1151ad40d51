/*
 * Plays offline as bob through Session.Playing and checks the game through host commands. Press,
 * release and click drive the buttons, touch and hit stand for collisions, and frames advances
 * time. The tests read positions, forces, Animator triggers and labels to cover movement, the jump
 * cooldown, the hat cap, pickups and throws, the simulated players, the leaderboard and the end of
 * the round. Thrown tells throws apart from other hats by their isCast flag.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class OfflineTests
{
    /// <summary>
    /// A hat counts as thrown when isCast is set; the hats lying in the world are those with it
    /// clear and no parent.
    /// </summary>
    private static hatGameobject[] Thrown() => Object.FindObjectsOfType<hatGameobject>().Where(h => h.isCast).ToArray();

    [Fact]
    public void ButtonsMoveThePlayerUntilAWallAndTheCameraFollows()
    {
        using Session session = Session.Playing();
        Transform player = GameObject.Find("player").transform;
        session.Run("press leftButton", "frames 10", "release leftButton");
        // Ten frames of the left button leave the player at x = -1.3, facing left through flipX,
        // with the camera within 0.1 of its x.
        Assert.Equal(-1.3, player.position.x, 0.001);
        Assert.True(player.GetComponent<SpriteRenderer>().flipX);
        Assert.Equal(player.position.x, Camera.main.transform.position.x, 0.1);

        session.Run("press rightButton", "frames 1", "release rightButton");
        Assert.False(player.GetComponent<SpriteRenderer>().flipX);

        // Holding left for 300 frames reaches the wall: ten more frames leave x unchanged, and the
        // stop lies between -31.2 and -30.9.
        session.Run("press leftButton", "frames 300");
        float stopped = player.position.x;
        session.Run("frames 10");
        Assert.Equal(stopped, player.position.x);
        Assert.InRange(stopped, -31.2f, -30.9f);
    }

    [Fact]
    public void ASecondJumpWithinOneSecondIsIgnored()
    {
        using Session session = Session.Playing("click JumpClick", "click JumpClick");
        GameObject player = GameObject.Find("player");
        // Both clicks land in the same frame, yet the force is 800, one jump's worth, so the
        // second was ignored.
        Assert.Equal(800, player.GetComponent<Rigidbody2D>().force.y);
        Assert.Equal("jump", player.GetComponent<Animator>().trigger);

        // After 40 more frames the next click is accepted and the summed force doubles to 1600.
        session.Run("frames 40", "click JumpClick");
        Assert.Equal(1600, player.GetComponent<Rigidbody2D>().force.y);
    }

    [Fact]
    public void HatsAppearUntil51LieInTheWorld()
    {
        using Session session = Session.Playing("frames 300");
        // The hat dictionary and the scene agree at 51: after 300 frames no more hats lie unthrown
        // and unparented.
        Assert.Equal(51, GameObject.Find("HatController").GetComponent<HatController>().GetHatDictionary().Count);
        Assert.Equal(51, Object.FindObjectsOfType<hatGameobject>().Count(h => !h.isCast && h.transform.parent == null));
    }

    [Fact]
    public void TouchingAHatPicksItUp()
    {
        using Session session = Session.Playing("frames 10");
        // Hat 3 exists after ten frames. The touch destroys it, so the old reference compares
        // equal to null, the owned count becomes 1 and key 3 leaves the dictionary.
        GameObject hat = GameObject.Find("HatController").GetComponent<HatController>().GetHatDictionary()[3];
        session.Run("touch player 3");
        Assert.Equal("拥有:1", Session.Label("player/playerHave"));
        Assert.True(hat == null);
        Assert.False(GameObject.Find("HatController").GetComponent<HatController>().GetHatDictionary().ContainsKey(3));
    }

    [Fact]
    public void AThrownHatLandsOnTheHeadItMeets()
    {
        using Session session = Session.Playing("frames 20");
        // With no hats owned, a throw click adds no thrown hat.
        int thrown = Thrown().Length;
        session.Run("click CaskClick");
        Assert.Equal(thrown, Thrown().Length);

        // After the player touches ids 1 to 4 it owns three hats. One frame of left sets its
        // facing, so the throw gets an x force of -500.
        session.Run("touch player 1", "touch player 2", "touch player 3", "touch player 4", "press leftButton", "frames 1", "release leftButton", "click CaskClick");
        Assert.Equal("拥有:3", Session.Label("player/playerHave"));
        Assert.Equal(-500, Thrown().Last().GetComponent<Rigidbody2D>().force.x);
        // Hitting player 2 and waiting 11 frames seats the hat on it: worn 1, top ranklist row,
        // and exactly one hat under Other/2.
        session.Run("hit 2", "frames 11");
        Assert.Equal("顶着:1", Session.Label("2/playerWore"));
        Assert.StartsWith("1. " + Session.Label("2/playerName"), Session.Label("ranklist/1"));
        GameObject other = GameObject.Find("Other/2");
        Assert.Single(Object.FindObjectsOfType<hatGameobject>(), h => h.transform.parent == other.transform);

        // Two more hits take player 2 to three worn hats, and its sprite's red channel drops to
        // 200/255.
        session.Run("click CaskClick", "hit 2", "click CaskClick", "hit 2");
        Assert.Equal("顶着:3", Session.Label("2/playerWore"));
        Assert.Equal(200 / 255f, other.GetComponent<SpriteRenderer>().material.color.r, 0.001);

        // The last owned hat, thrown and hitting the thrower, is worn by the player itself: worn
        // 1, owned 0.
        session.Run("click CaskClick", "hit player");
        Assert.Equal("顶着:1", Session.Label("player/playerWore"));
        Assert.Equal("拥有:0", Session.Label("player/playerHave"));
    }

    [Fact]
    public void SimulatedPlayersActOnTheirOwn()
    {
        using Session session = Session.Playing();
        // Players 2 to 5 take names from Global.NameTable. Over 300 frames they move, at least one
        // jumps, and some hat is thrown.
        Assert.All(new[] { 2, 3, 4, 5 }, id => Assert.Contains(Session.Label(id + "/playerName"), Global.NameTable));
        Vector3[] start = Object.FindObjectsOfType<playerai>().Select(p => p.transform.position).ToArray();
        session.Run("frames 300");
        Assert.NotEqual(start, Object.FindObjectsOfType<playerai>().Select(p => p.transform.position).ToArray());
        Assert.Contains(Object.FindObjectsOfType<playerai>(), p => p.GetComponent<Animator>().trigger == "jump");
        Assert.NotEmpty(Thrown());

        // Touches work for simulated players too: player 2 picking up ids 5 and 6 owns two.
        session.Run("touch 2 5", "touch 2 6");
        Assert.Equal("拥有:2", Session.Label("2/playerHave"));
    }

    [Fact]
    public void TheLeaderboardRanksByHatsWorn()
    {
        using Session session = Session.Playing();
        // Worn counts set directly in AllPlayerData show up in the ranklist 11 frames later, in
        // descending order as "rank. name \tcount".
        Global.AllPlayerData[3].greenHatNum = 2;
        Global.AllPlayerData[4].greenHatNum = 1;
        session.Run("frames 11");
        // The five rows are the Text children of ranklist, one per player.
        string[] rows = Object.FindObjectsOfType<UnityEngine.UI.Text>().Where(t => t.transform.parent.name == "ranklist").Select(t => t.text).ToArray();
        Assert.Equal(5, rows.Length);
        Assert.Equal("1. " + Global.AllPlayerData[3].nickName + " \t2", rows[0]);
        Assert.Equal("2. " + Global.AllPlayerData[4].nickName + " \t1", rows[1]);
        Assert.Equal("3. bob \t0", rows[2]);
    }

    // Runs frames until the countdown shows 00:00.
    private static void RunOutTheClock(Session session)
    {
        // The 9400-frame cap keeps a clock that never reaches zero from hanging the test; the
        // label is checked before each frame.
        for (int i = 0; i < 9400 && Session.Label("Canvas/showTime") != "剩余时间 00:00"; i++) session.Run("frames 1");
    }

    [Fact]
    public void TheRoundEndsOnceAfterFiveMinutesNamingTheWinner()
    {
        using Session session = Session.Playing("frames 10", "touch player 3", "click CaskClick", "hit 4", "frames 40");
        // Player 4 was hit by the only thrown hat; 40 more frames move the clock off 05:00 to
        // 04:59.
        Assert.Equal("剩余时间 04:59", Session.Label("Canvas/showTime"));
        // As the only player wearing a hat, player 4 must be the winner named at the end.
        Animator winner = GameObject.Find("Other/4").GetComponent<Animator>();
        string name = Session.Label("4/playerName");

        RunOutTheClock(session);
        Assert.Contains(name, Session.Label("Canvas/OverPanel/OverStr"));
        Assert.Equal("yjq", winner.trigger);
        // At the end the winner plays the yjq trigger, Other/4 can no longer be found by that
        // path, and every hat leaves the dictionary.
        Assert.Null(GameObject.Find("Other/4"));
        Assert.Empty(GameObject.Find("HatController").GetComponent<HatController>().GetHatDictionary());
        // A frame later the camera is near the winner, within a fifth of the winner's distance
        // from x = 0.
        session.Run("frames 1");
        Assert.Equal(winner.transform.position.x, Camera.main.transform.position.x, System.Math.Abs(winner.transform.position.x) / 5);

        // A hundred more frames keep the clock at 00:00, and the ad line appears once in the
        // output, so the end runs a single time.
        session.Run("frames 100");
        Assert.Equal("剩余时间 00:00", Session.Label("Canvas/showTime"));
        Assert.Single(Regex.Matches(session.Output.ToString(), "full-screen ad shown"));
    }

    [Fact]
    public void PlayAgainStartsANewRoundWithThePlayerOnTheLeaderboard()
    {
        using Session session = Session.Playing("frames 10", "touch player 3");
        RunOutTheClock(session);
        // ReGame and 12 frames restart the clock at 05:00 and clear owned hats. Bob is listed
        // first with 0, and five players remain.
        session.Run("click ReGame", "frames 12");
        Assert.Equal("剩余时间 05:00", Session.Label("Canvas/showTime"));
        Assert.Equal("拥有:0", Session.Label("player/playerHave"));
        Assert.Contains(Object.FindObjectsOfType<UnityEngine.UI.Text>(), t => t.text == "1. bob \t0");
        Assert.Equal(5, Global.AllPlayerData.Count);
    }
}
