using System.Linq;
using ENUM_GROUP;
using UnityEngine;
using Xunit;

/// <summary>
/// The date menu and its two minigames (hearts spent, results saved, back pauses), from the
/// story menu and from the lobby's top menu.
/// </summary>
public class MiniGameJobsTests
{
    /// <summary>Boots, logs in, opens the date menu from the story menu and picks the guard game.</summary>
    static GuardGame_Control OpenGuardGame(out GameManager gm, out GameServer.Account account)
    {
        gm = World.Boot();
        World.Settle();
        account = CollectionScenes.Login();
        CollectionScenes.Lobby(gm);
        CollectionScenes.DateMenuPanel();
        CollectionScenes.GuardGamePanel();
        StoryMenu menu = CollectionScenes.StoryMenu();
        menu.UI.transform.FindChild("Buttons/DateMenu Button").GetComponent<UIButton>().OnClick();
        // A queue count of 1 shows the date menu was queued on the story menu.
        Assert.True(World.Run(() => Date_MenuTest.instance != null && menu.queue.Count == 1), "the date menu did not open");

        Date_MenuTest.instance.onClick_ManGuard();
        Assert.True(World.Run(() => GuardGame_Control.instance != null && !menu.gameObject.activeSelf), "the guard game did not open");
        // Picking a game closes the date menu as well as hiding the story menu.
        Assert.True(World.Run(() => Date_MenuTest.instance == null));
        Assert.Equal(SUBMENU.MINIGAME_GUARD, gm.SceneStack.Peek().queuePanel.Peek());
        return GuardGame_Control.instance;
    }

    static int Hearts(GameServer.Account account)
    {
        // Reads under the same lock object the server state exposes, so the read does not
        // interleave with its updates.
        lock (World.Server.State.Sync) return account.HeartCount;
    }

    static string Value(GameServer.Account account, string name)
    {
        lock (World.Server.State.Sync) return account.Get(name);
    }

    [Fact]
    public void GuardGameSpendsHeartsOnTheServerAndSavesGoldAndStats()
    {
        GuardGame_Control game = OpenGuardGame(out GameManager gm, out GameServer.Account account);
        // Taken before Start so the deduction can be measured. The cost is 20, as asserted below.
        int hearts = Hearts(account);

        game.MODEL.UI.startButton.OnClick();
        Assert.True(World.Run(() => game.isPlay), "the game did not start");
        Assert.Equal(hearts - 20, Hearts(account));
        Assert.Equal(hearts - 20, gm.Userinfo.basic.Heart);

        // An enemy reaching the centre lowers the slider (physics is not simulated); at zero the game is over.
        game.MODEL.set_SliderValue(-1f);
        // Coins start at 100 (grade C's 10..29 reward gives 110..129), so any change means the
        // result was applied.
        Assert.True(World.Run(() => gm.Userinfo.basic.Coins != 100), "the result was not saved");
        Assert.False(game.isPlay);
        UserInfomation_BasicInfo basic = gm.Userinfo.basic;
        Assert.InRange(basic.Coins, 110, 129);   // grade C: 10..29 coins
        Assert.Equal(basic.Coins.ToString(), Value(account, "gold"));
        Assert.Equal(string.Join(",", basic.StatValue), Value(account, "statvalue"));
        Assert.Equal(string.Join(",", basic.TotalValue), Value(account, "totalvalue"));
        // Charm starts at 10 and total charm at 20, so equal differences mean one reward was added
        // to both.
        Assert.Equal(basic.CharmValue - 10, basic.totalCharmValue - 20);   // the same charm reward on both
        // The guard game leaves stately at 11 and intelligence at 12, unlike the flower game.
        Assert.Equal(new[] { 11, 12 }, new[] { basic.StatelyValue, basic.IntelligenceValue });
    }

    [Fact]
    public void GuardGameEndingAtTheTopOfTheBRangeSavesBRewards()
    {
        GuardGame_Control game = OpenGuardGame(out GameManager gm, out GameServer.Account account);
        game.MODEL.UI.startButton.OnClick();
        Assert.True(World.Run(() => game.isPlay), "the game did not start");

        // Between grade B (up to 0.8) and grade A (from 0.81): still a B, not last round's (zero) rewards.
        game.MODEL.UI.lovelySlider.value = 0.805f;
        // Only requests sent after this count are searched. A "se|" request carrying a
        // "|totalvalue|" field marks the result save.
        int before = World.Server.ReceivedRequests().Count;
        Assert.True(World.Run(() => World.Server.ReceivedRequests().Skip(before).Any(r => r.StartsWith("se|") && r.Contains("|totalvalue|"))), "the result was not saved");
        // Lets the reply to the save be applied before the client values are read.
        World.Settle();
        Assert.False(game.isPlay);
        UserInfomation_BasicInfo basic = gm.Userinfo.basic;
        // 100 starting coins plus grade B's 31..79.
        Assert.InRange(basic.Coins, 131, 179);   // grade B: 31..79 coins
        Assert.Equal(basic.Coins.ToString(), Value(account, "gold"));
        Assert.InRange(basic.CharmValue, 10 + 16, 10 + 29);   // grade B: 16..29 charm
    }

    [Fact]
    public void GuardGameWithTooFewHeartsDoesNotStart()
    {
        GuardGame_Control game = OpenGuardGame(out GameManager gm, out GameServer.Account account);
        // One heart below the 20 the game costs.
        gm.Userinfo.basic.Heart = 19;
        int sent = World.Server.ReceivedRequests().Count;

        game.MODEL.UI.startButton.OnClick();
        // Runs a fixed 30 frames, because a refused start has no state change to wait for.
        EngineLoop.RunFrames(30);
        Assert.NotNull(PopupManager.instance.popup);
        Assert.False(game.isPlay);
        // No request starting with "ad" goes out after the refused start, and the local heart
        // count stays at 19.
        Assert.DoesNotContain(World.Server.ReceivedRequests().Skip(sent), r => r.StartsWith("ad"));
        Assert.Equal(19, gm.Userinfo.basic.Heart);
    }

    [Fact]
    public void BackPausesARunningGuardGame()
    {
        GuardGame_Control game = OpenGuardGame(out GameManager gm, out GameServer.Account account);
        game.MODEL.UI.startButton.OnClick();
        Assert.True(World.Run(() => game.isPlay), "the game did not start");

        // SubMenuPop is the back action. It pauses the game but leaves it open and on top of the
        // panel queue.
        gm.SubMenuPop();
        Assert.False(game.isPlay);
        Assert.True(game.MODEL.UI.pauseAnim.gameObject.activeSelf);
        Assert.Equal(SUBMENU.MINIGAME_GUARD, gm.SceneStack.Peek().queuePanel.Peek());
        Assert.NotNull(GuardGame_Control.instance);
    }

    [Fact]
    public void TopMenuOpensTheGuardGameWithoutAStoryMenuAndLeavingClosesIt()
    {
        GameManager gm = World.Boot();
        World.Settle();
        CollectionScenes.Login();
        CollectionScenes.Lobby(gm);
        CollectionScenes.DateMenuPanel();
        CollectionScenes.GuardGamePanel();
        // This test builds its own UI root with a camera and TopMenu instead of a story menu.
        GameObject root = World.UIRoot();
        World.Add<Camera>(root, "Camera");
        TopMenu top = World.Add<TopMenu>(root, "Top");
        World.Activate(root);
        // Gives the new objects two frames to initialise before the click.
        EngineLoop.RunFrames(2);

        top.OnClickMiniGame();
        // Asserted at once without World.Run, so the top menu opens the date menu in the same
        // call.
        Assert.NotNull(Date_MenuTest.instance);
        Assert.True(StoryMenu.instance == null);
        Date_MenuTest.instance.onClick_ManGuard();
        Assert.True(World.Run(() => GuardGame_Control.instance != null && GuardGame_Control.instance.MODEL.UI.readyPanelAnim.gameObject.activeSelf), "the guard game did not open");
        Assert.Equal(SUBMENU.MINIGAME_GUARD, gm.SceneStack.Peek().queuePanel.Peek());

        GuardGame_Control.instance.MODEL.UI.escapeButton.OnClick();
        Assert.True(World.Run(() => GuardGame_Control.instance == null), "leaving the guard game did not close it");
        // Escape removes the game's entry, leaving the current scene's panel queue empty.
        Assert.Empty(gm.SceneStack.Peek().queuePanel);
    }

    [Fact]
    public void FlowerGamePlaysOutItsTimeAndSavesGoldAndStats()
    {
        GameManager gm = World.Boot();
        World.Settle();
        GameServer.Account account = CollectionScenes.Login();
        CollectionScenes.Lobby(gm);
        CollectionScenes.DateMenuPanel();
        CollectionScenes.FlowerGamePanel();
        StoryMenu menu = CollectionScenes.StoryMenu();
        menu.UI.transform.FindChild("Buttons/DateMenu Button").GetComponent<UIButton>().OnClick();
        Assert.True(World.Run(() => Date_MenuTest.instance != null && menu.queue.Count == 1), "the date menu did not open");
        Date_MenuTest.instance.onClick_FlowerCatsh();
        Assert.True(World.Run(() => FlowerCatch_Control.instance != null && !menu.gameObject.activeSelf), "the flower game did not open");
        Assert.Equal(SUBMENU.MINIGAME_FLOWER, gm.SceneStack.Peek().queuePanel.Peek());
        FlowerCatch_Control game = FlowerCatch_Control.instance;
        int hearts = Hearts(account);

        game.MODEL.UI.startButton.OnClick();
        Assert.True(World.Run(() => game.isPlay), "the game did not start");
        Assert.Equal(hearts - 20, Hearts(account));
        Assert.Equal(hearts - 20, gm.Userinfo.basic.Heart);

        // The frame loop counts the 30 seconds down (the clock runs three times faster), then the result is sent.
        Time.timeScale = 3f;
        // As in the guard test, 100 is the starting coin count, so a change means the result
        // arrived.
        Assert.True(World.Run(() => gm.Userinfo.basic.Coins != 100), "the result was not saved");
        Assert.False(game.isPlay);
        UserInfomation_BasicInfo basic = gm.Userinfo.basic;
        Assert.Equal(basic.Coins.ToString(), Value(account, "gold"));
        Assert.Equal(string.Join(",", basic.StatValue), Value(account, "statvalue"));
        Assert.Equal(string.Join(",", basic.TotalValue), Value(account, "totalvalue"));
        Assert.Equal(new[] { 10, 13 }, new[] { basic.CharmValue, basic.LovelinessValue });
        // Unlike the guard game, the flower game raises stately and intelligence above 11 and 12.
        Assert.True(basic.StatelyValue > 11 && basic.IntelligenceValue > 12);
    }
}
