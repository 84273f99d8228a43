/*
 * Tests the collection screen, the help pages and the select-target album and voice panels. Each
 * test boots, builds the lobby through CollectionScenes and, where needed, edits Jang's cleared or
 * ending chapters in the client copy before opening a screen. Album ending slots follow
 * endingChap, and cut scene thumbs and voice rows follow clearChap. Help pages come from the
 * tutorial tables passed to LoadTutorial.
 */
using System.Collections.Generic;
using System.Linq;
using ENUM_GROUP;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>The collection (album endings and other-story lists) and the tutorial / help pages.</summary>
public class CollectionJobsTests
{
    [Fact]
    public void CollectionFromTheStoryMenuShowsTheClearedEndingsOfEachTarget()
    {
        GameManager gm = World.Boot();
        World.Settle();
        CollectionScenes.Login();
        // Jang cleared the bad (chapter 9) and happy (chapter 13) endings; Phil none.
        UserInfomation_CinemaLevel.Cinmelevel jang = gm.Userinfo.cinemalevel.Level[TargetsName.Jang];
        jang.endingChap = new List<int> { 9, 13 };
        // The changed level is stored back into the dictionary, so the change holds whether
        // Cinmelevel is a struct or a class.
        gm.Userinfo.cinemalevel.Level[TargetsName.Jang] = jang;
        CollectionScenes.Lobby(gm);
        CollectionScenes.CollectionPanel();
        StoryMenu menu = CollectionScenes.StoryMenu();

        menu.UI.transform.FindChild("Buttons/Collection Button").GetComponent<UIButton>().OnClick();
        // The collection must replace the story menu, so the wait is for both the new instance and
        // the old one being gone.
        Assert.True(World.Run(() => Collection_Manager.instance != null && StoryMenu.instance == null), "the collection did not replace the story menu");
        Collection_Manager collection = Collection_Manager.instance;
        Assert.True(World.Run(() => collection.thisToggle == Collection_Manager.SelectToggle.ALBUM && collection.UI.endingSlots[0].illrustTextureName == "jang_bad"));
        Assert.Equal(SUBMENU.COLLECTION, gm.SceneStack.Peek().queuePanel.Peek());

        AlbumEndingSlot[] slots = collection.UI.endingSlots;
        // Slots 0 and 2 (bad and happy) are open and slot 1 shows its hide sprite. Slot 3 is
        // inactive, so each target shows three slots.
        Assert.Equal(new[] { true, false, true }, slots.Take(3).Select(s => s.GetComponent<Collider>().enabled).ToArray());
        Assert.Equal(new[] { false, true, false }, slots.Take(3).Select(s => s.transform.FindChild("hide spr").gameObject.activeSelf).ToArray());
        Assert.Equal("jang_happy_icon", slots[2].transform.FindChild("Texture").GetComponent<UISprite>().spriteName);
        Assert.False(slots[3].gameObject.activeSelf);

        // Rey (Phil) has no ending: every slot is locked.
        collection.UI.transform.FindChild("target buttons/targets grid/Rey/rey").GetComponent<UIButton>().OnClick();
        Assert.Equal(TargetsName.Phil, collection.selectTarget);
        Assert.Equal("phil_normal", slots[1].illrustTextureName);
        Assert.All(slots.Take(3), s => Assert.False(s.GetComponent<Collider>().enabled));

        // The other-story list comes from hidden tables that are not here: it is empty.
        collection.UI.transform.FindChild("side buttons/other story/other story button").GetComponent<UIButton>().OnClick();
        // The list view's item-count callback must be hooked and return 0, and the other-story
        // table must still be shown.
        Assert.Empty(collection.eventstorySlotInfo[TargetsName.Phil]);
        Assert.NotNull(collection.viewEventList.m_ListView.OnGetItemCount);
        Assert.Equal(0, collection.viewEventList.OnGetItemCount());
        Assert.True(collection.UI.transform.FindChild("scroll table/otherstory table").gameObject.activeSelf);
    }

    [Fact]
    public void HelpPagesStepForwardAndCloseAfterTheLast()
    {
        GameManager gm = World.Boot();
        World.Settle();
        GamePlay_Base lobby = CollectionScenes.Lobby(gm);
        CollectionScenes.TutorialPanel();
        // The tutorial tables as the game's loader would put them in AManager.
        JObject data = new JObject
        {
            ["7"] = new JObject { ["param2"] = "10,20", ["param3"] = "90", ["param4"] = "-150", ["param5"] = "left", ["param6"] = "first page" },
            ["8"] = new JObject { ["param4"] = "150", ["param5"] = "right", ["param6"] = "second\\npage" },
        };
        // STORYMODE lists pages 7 then 8. param2 is the arrow position, param4 the x of AF, param5
        // left or right for a scale of -1 or 1, and param6 the text. The C# "\\n" is a literal
        // backslash-n that shows as a line break.
        JObject range = new JObject { ["STORYMODE"] = new JObject { ["param1"] = "7,8" } };
        AManager.instance.LoadTutorial(data, range);

        // Opening help queues TUTORIAL on the top scene, and page 7 is shown: AF at x -150, scale
        // -1, arrow at (10, 20, 0).
        lobby.Open_Help(SUBMENU.STORYMODE);
        Assert.NotNull(Tutorial_Manager.instance);
        Transform ui = Tutorial_Manager.instance.transform.FindChild("UI");
        UILabel label = ui.FindChild("Dialogbox/Object/label").GetComponent<UILabel>();
        Assert.True(World.Run(() => label.text == "first page" && gm.SceneStack.Peek().queuePanel.Count == 1));
        Assert.Equal(SUBMENU.TUTORIAL, gm.SceneStack.Peek().queuePanel.Peek());
        Assert.Equal(-150f, ui.FindChild("AF_Scale/AF").localPosition.x);
        Assert.Equal(-1f, ui.FindChild("AF_Scale/AF").localScale.x);
        Assert.Equal(new Vector3(10, 20, 0), ui.FindChild("arrow").localPosition);

        UIButton box = ui.FindChild("Dialogbox/Object").GetComponent<UIButton>();
        box.OnClick();
        Assert.Equal("second\npage", label.text);
        // Page 8 says "right", so AF flips back to a scale of 1.
        Assert.Equal(1f, ui.FindChild("AF_Scale/AF").localScale.x);

        // A tap past the last page closes the panel and removes TUTORIAL from the queue.
        box.OnClick();
        Assert.True(World.Run(() => Tutorial_Manager.instance == null), "the help panel did not close");
        Assert.DoesNotContain(SUBMENU.TUTORIAL, gm.SceneStack.Peek().queuePanel);
    }

    [Fact]
    public void ProfileAlbumAndVoiceUnlockTheClearedChaptersAndLockTheRest()
    {
        GameManager gm = World.Boot();
        World.Settle();
        CollectionScenes.Login();
        // Jang cleared chapters 1 to 3 and no ending: his cut scenes are chapters 1, 2, 3, 5 and 7.
        UserInfomation_CinemaLevel.Cinmelevel jang = gm.Userinfo.cinemalevel.Level[TargetsName.Jang];
        // Chapters 0 to 3 are cleared: three cut scene thumbs open and the other five of the eight
        // show LOCK.
        jang.clearChap = new List<int> { 0, 1, 2, 3 };
        gm.Userinfo.cinemalevel.Level[TargetsName.Jang] = jang;
        CollectionScenes.Lobby(gm);
        SelectTarget select = CollectionScenes.SelectTargetScreen();
        Assert.Equal(TargetsName.Jang, select.selectTarget);

        // The collection button shows the third panel in panelObjList.
        select.OnClickCollection();
        Assert.True(select.panelObjList[2].activeSelf);
        string[] names = SelectTarget_Album.Instance.thumbObjList.Select(t => t.transform.FindChild("name").GetComponent<UILabel>().text).ToArray();
        Assert.Equal(new[] { "CUT SCENE 1", "CUT SCENE 2", "CUT SCENE 3", "LOCK", "LOCK", "LOCK", "LOCK", "LOCK" }, names);
        GameObject third = SelectTarget_Album.Instance.thumbObjList[2];
        Assert.Equal("jang_cs3", third.transform.FindChild("image").GetComponent<UISprite>().spriteName);
        Assert.True(third.GetComponent<Collider>().enabled);
        Assert.False(SelectTarget_Album.Instance.thumbObjList[3].GetComponent<Collider>().enabled);
        Assert.True(SelectTarget_Album.Instance.thumbObjList[7].transform.FindChild("locker").gameObject.activeSelf);

        // The voice sub-panel lists the fourteen chapters; the cleared ones (0 to 3) can be tapped.
        Transform chapters = SelectTarget_Voice.Instance.grid[0].transform;
        // Voice rows are built over frames, so the wait is for all fourteen. A row's toggle is
        // enabled only when its index is 3 or less.
        Assert.True(World.Run(() => chapters.childCount == 14));
        bool[] open = Enumerable.Range(0, 14).Select(i => chapters.GetChild(i).GetComponent<UIToggle>().enabled).ToArray();
        Assert.Equal(Enumerable.Range(0, 14).Select(i => i <= 3).ToArray(), open);
        Assert.Equal("Scene 3", chapters.GetChild(3).FindChild("name 0").GetComponent<UILabel>().text);
        Assert.True(chapters.GetChild(4).FindChild("locker").gameObject.activeSelf);
    }
}
