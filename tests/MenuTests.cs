/*
 * Checks the menu scene through Session host commands. The first frames load the menu with its
 * name field. Entering with no nickname keeps the menu and shows a tip, while entering as bob
 * loads the Game scene with his name and zero hat counts. The more-games button makes the host
 * print an OpenURL line.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
    [Fact]
    public void StartLoadsTheMenu()
    {
        using Session session = new Session("frames 2");
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("Canvas/NameInputField"));
    }

    [Fact]
    public void EnterGameNeedsANicknameAndShowsItInGame()
    {
        using Session session = new Session("frames 2", "click EnterGame", "frames 2");
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.Equal("请输入名字", Session.Label("Canvas/tip(Clone)"));

        session.Run("type NameInputField bob", "click EnterGame", "frames 2");
        Assert.Equal("Game", Application.loadedLevelName);
        // Offline entry leaves roomid at 0; in the online tests the first login sets it.
        Assert.Equal(0, Global.roomid);
        Assert.Equal("bob", Session.Label("player/playerName"));
        Assert.Equal("拥有:0", Session.Label("player/playerHave"));
        Assert.Equal("顶着:0", Session.Label("player/playerWore"));
    }

    [Fact]
    public void MoreGamesOpensTheStorePage()
    {
        using Session session = new Session("frames 2", "click moreBtn");
        Assert.Contains("OpenURL https://itunes.apple.com/cn/developer/example-developer/id0000000000", session.Output.ToString());
    }
}
