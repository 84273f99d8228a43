/*
 * Tests what booting sets up and how GameManager.Escape acts on the scene stack. Booting must
 * leave the socket connected, the server manager ready and default options made when no option
 * file exists. Escape pops a queued submenu if there is one; on the title with none queued it asks
 * to quit; on a higher scene it goes back to the scene below. Each Escape test first waits for
 * Title and settles, so the stack and popup state are steady when Escape runs.
 */
using System.Linq;
using ENUM_GROUP;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootConnectsToTheServerAndSwitchesToTheTitle()
    {
        int before = World.Server.ConnectionCount;
        GameManager gm = World.Boot();
        Assert.Equal(SOCKET_STATE.CONNECTED, Net_ST.I.Get_State());
        Assert.True(ServerManager.Instance.isReady);
        // Only at least one connection is required; the exact count is not pinned.
        Assert.True(World.Server.ConnectionCount >= 1);
        // The option file was missing, so the defaults were made.
        Assert.Equal(0.4f, gm.Userinfo.optionData.bgmValue);
    }

    [Fact]
    public void EscapeOnTheTitleWithoutSubmenuAsksToQuitAndTheAnswerQuits()
    {
        GameManager gm = World.Boot(name => World.TitleScene());
        Assert.True(World.Run(() => gm.SceneStack.Count == 1 && gm.GetComponent<Title>() != null));
        World.Settle();
        // With nothing in the title's queuePanel, Escape opens a popup, and its Yes button is what
        // sets EngineLoop.QuitRequested.
        gm.Escape();
        Assert.NotNull(PopupManager.instance.popup);
        PopupManager.instance.popup.transform.FindChild("UI/Yes Button").GetComponent<UIButton>().OnClick();
        Assert.True(EngineLoop.QuitRequested);
    }

    [Fact]
    public void EscapeWithASubmenuPopsItInsteadOfQuitting()
    {
        GameManager gm = World.Boot(name => World.TitleScene());
        Assert.True(World.Run(() => gm.SceneStack.Count == 1 && gm.GetComponent<Title>() != null));
        World.Settle();
        // A NOTICE submenu is queued on the top scene. Escape must remove it and do nothing else:
        // no popup and no quit request.
        gm.SceneStack.Peek().Push(SUBMENU.NOTICE);
        gm.Escape();
        Assert.Empty(gm.SceneStack.Peek().queuePanel);
        Assert.Null(PopupManager.instance.popup);
        Assert.False(EngineLoop.QuitRequested);
    }
}

/// <summary>
/// Tests that Escape on a scene above the title returns to it.
/// </summary>
public class BackButtonTests
{
    [Fact]
    public void EscapeOnASceneWithoutSubmenuGoesBackToTheSceneBelow()
    {
        GameManager gm = World.Boot(name => World.TitleScene());
        Assert.True(World.Run(() => gm.GetComponent<Title>() != null));
        World.Settle();
        // The stack entry and scene_name are both set to CATSLE so that Escape sees CATSLE as the
        // current scene. Afterwards a single TITLE entry must remain.
        gm.SceneStack.Push(new SavePoint(SCENE_NAME.CATSLE));
        gm.scene_name = SCENE_NAME.CATSLE;
        gm.Escape();
        Assert.True(World.Run(() => gm.scene_name == SCENE_NAME.TITLE));
        Assert.Single(gm.SceneStack);
        Assert.Equal(SCENE_NAME.TITLE, gm.SceneStack.Peek().scenename);
    }
}
