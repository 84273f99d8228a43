using System;
using System.Collections.Generic;
using System.Linq;
using ENUM_GROUP;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using Level = UserInfomation_CinemaLevel.Cinmelevel;

/// <summary>The cinema playback job: talk lines, choices, scene end and chapter end.</summary>
public class CinemaJobsTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so these commonText keys are set before every
    /// test. Popup and mail texts are asserted against these values.
    /// </summary>
    public CinemaJobsTests()
    {
        AManager.commonText = new JObject { ["466"] = "ending reward", ["161"] = "ending seen", ["146"] = "not enough pens",
            ["170"] = "choose a route" };
    }

    public void Dispose()
    {
        // commonText is static; clearing it keeps these strings from leaking into other test
        // classes.
        AManager.commonText = null;
    }

    static string ServerValue(string name)
    {
        // The server state is read under its Sync lock. The player is found by the client's
        // current uid, and the named stored value comes back as a string.
        lock (World.Server.State.Sync) return World.Server.State.FindByUid(AManager.instance.uid).Get(name);
    }

    static void ClickYes()
    {
        // Failing here when no popup is open gives a clear assert, not a null reference inside
        // FindChild.
        Assert.NotNull(PopupManager.instance.popup);
        PopupManager.instance.popup.transform.FindChild("UI/Yes Button").GetComponent<UIButton>().OnClick();
    }

    /// <summary>
    /// Keys are line numbers as strings, so scripts may skip numbers. A repeated line number keeps
    /// the later command.
    /// </summary>
    static JObject Script(params (int line, JObject cmd)[] lines)
    {
        JObject o = new JObject();
        foreach ((int line, JObject cmd) l in lines) o[l.line.ToString()] = l.cmd;
        return o;
    }

    static JObject Cmd(string cmd, params string[] p) { return CinemaScenes.Cmd(cmd, p); }

    /// <summary>Runs until the talk line has typed out in the dialog box.</summary>
    static void Said(string text)
    {
        // The failure message carries the dialog text and the messages of any exceptions the
        // engine loop caught.
        Assert.True(World.Run(() => CinemaScenes.DialogText() == text && !PlayManager.instance.isplaying),
            "dialog: " + CinemaScenes.DialogText() + " / " + string.Join("\n", EngineLoop.Exceptions.Select(e => e.Message)));
    }

    [Fact]
    public void TalkLinesThenAChoiceSavesTheChoiceAndLovelyAndGoesToItsBranch()
    {
        JObject commands = Script(
            (1, Cmd("TALK_CALL", "장우원", "1")),
            (2, Cmd("END")),
            (3, Cmd("SWITCH", "장우원", "2")),
            (4, Cmd("CASE1", "3", "10", "5")),
            (5, Cmd("CASE2", "4", "20", "0")),
            (6, Cmd("END")),
            (10, Cmd("TALK_CALL", "장우원", "5")),
            (11, Cmd("END")));
        JObject dialogue = new JObject
        {
            ["1"] = CinemaScenes.Line("Jang", "Good morning, %u."),
            ["2"] = CinemaScenes.Line("Jang", "Coffee or tea?"),
            ["3"] = CinemaScenes.Line("", "Coffee"),
            ["4"] = CinemaScenes.Line("", "Tea"),
            ["5"] = CinemaScenes.Line("Jang", "Coffee it is."),
        };
        // The last level argument is the starting lovly of 30, as the later wait for the stored
        // value to change from 30 shows.
        GameManager gm = CinemaScenes.Play(new Level(new List<int> { 0 }, 1, 0, 1, 0, null, 30), 1, 1, commands, dialogue);
        // %u in the line is replaced by the hero_name "Mina" that Play logs in with.
        Said("Good morning, Mina.");
        Assert.True(World.Run(() => CinemaScenes.DialogOpen()));

        CinemaScenes.DialogButton().OnClick();
        Said("Coffee or tea?");
        List<IfBar> bars = PlayManager.instance.ifBarList;
        Assert.True(bars[0].gameObject.activeSelf && bars[1].gameObject.activeSelf);
        Assert.Equal("Coffee", bars[0].contentLabel.text);
        Assert.Equal("Tea", bars[1].contentLabel.text);
        // A pending choice keeps the dialog button off.
        Assert.False(CinemaScenes.DialogOpen());

        bars[0].GetComponent<UIButton>().OnClick();
        // The wait ends once the stored cinema JSON no longer holds the old lovly of 30, which
        // means the choice was saved.
        Assert.True(World.Run(() => !ServerValue("cinema").Contains("\"lovly\":30")));
        JObject jang = (JObject)JObject.Parse(ServerValue("cinema"))["Level"]["Jang"];
        Assert.Equal(35, (int)jang["lovly"]);
        // The server keeps the chosen bar under choiceif, with key "1" expected to hold 4.
        Assert.Equal(4, (int)jang["choiceif"]["1"]);
        // The client's copy must match the server's 35, not just the stored JSON.
        Assert.Equal(35, gm.Userinfo.cinemalevel.Level[TargetsName.Jang].lovly);
        // The reply goes on to the chosen branch.
        Said("Coffee it is.");
        Assert.False(bars[0].gameObject.activeSelf);
        // Each line ran once: the backlog holds every line once.
        World.Settle();
        // The backlog holds the three spoken lines once each; the choice bar texts are not added
        // to it.
        Assert.Equal(new[] { "Good morning, Mina.", "Coffee or tea?", "Coffee it is." },
            Cinema_Manager.instance.TextReviewList.Select(t => t.Msg));
        Assert.Empty(EngineLoop.Exceptions);
    }

    static readonly JObject TalkThenEnd = new JObject
    {
        ["1"] = CinemaScenes.Line("Jang", "See you tomorrow."),
        ["2"] = CinemaScenes.Line("Jang", "Next morning."),
    };

    [Fact]
    public void SceneEndSavesTheClearedSceneThenTakesThePensAndPlaysTheNextScene()
    {
        JObject commands = Script(
            (1, Cmd("TALK_CALL", "장우원", "1")),
            (2, Cmd("END")),
            (3, Cmd("SC_END")),
            // Play resumes on the second line after SC_END.
            (5, Cmd("TALK_CALL", "장우원", "2")),
            (6, Cmd("END")));
        // The player starts with 5 pens, set by Play's defaults.
        GameManager gm = CinemaScenes.Play(new Level(new List<int> { 0 }, 1, 0, 1), 1, 1, commands, TalkThenEnd);
        Said("See you tomorrow.");
        Assert.True(World.Run(() => CinemaScenes.DialogOpen()));
        CinemaScenes.DialogButton().OnClick();

        // The cleared scene is saved first, then the popup offers the next scene for its pens.
        Assert.True(World.Run(() => PopupManager.instance.popup != null));
        // Before any popup button is pressed, the cleared scene is already stored with clearScene
        // 1 and playScene 0, and no pens are taken yet.
        JObject jang = (JObject)JObject.Parse(ServerValue("cinema"))["Level"]["Jang"];
        Assert.Equal(1, (int)jang["clearScene"]);
        Assert.Equal(0, (int)jang["playScene"]);
        Assert.Equal("5", ServerValue("pen"));

        // A quick second tap on Use before the popup closes sends no second pen request.
        Func<int> penRequests = () => World.Server.ReceivedRequests().Count(r => r.StartsWith("se|") && r.Contains("|pen|"));
        int before = penRequests();
        ClickYes();
        // The second tap must be ignored, as the request count checked below shows.
        ClickYes();
        // Chapter 1 scene 2 costs 3 pens.
        Assert.True(World.Run(() => ServerValue("pen") == "2"));
        Assert.True(World.Run(() => (int)JObject.Parse(ServerValue("cinema"))["Level"]["Jang"]["playScene"] == 2));
        Assert.Equal(2, gm.Userinfo.basic.Pen);
        Assert.Equal(2, gm.sceneid);
        Said("Next morning.");
        Assert.Equal("2", Cinema_Manager.instance.penLabel.text);
        World.Settle();
        // Exactly one extra pen request, despite the two taps.
        Assert.Equal(before + 1, penRequests());
        Assert.Equal(new[] { "See you tomorrow.", "Next morning." }, Cinema_Manager.instance.TextReviewList.Select(t => t.Msg));
        Assert.Empty(EngineLoop.Exceptions);
    }

    [Fact]
    public void ChapterEndOfAnEndingChapterSavesTheEndingAndMailsTheReward()
    {
        JObject commands = Script(
            (1, Cmd("TALK_CALL", "장우원", "1")),
            (2, Cmd("END")),
            (3, Cmd("CH_END")));
        List<int> cleared = new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
        // Chapters 0 to 8 are already cleared, and the script plays chapter 9 scene 3 and ends
        // with CH_END.
        GameManager gm = CinemaScenes.Play(new Level(cleared, 9, 2, 3, 0, null, 30), 9, 3, commands, TalkThenEnd);
        Said("See you tomorrow.");
        Assert.True(World.Run(() => CinemaScenes.DialogOpen()));
        CinemaScenes.DialogButton().OnClick();

        string uid = AManager.instance.uid;
        // (The login already left the attendance mail.)
        Func<GameServer.Mail> reward = () => { lock (World.Server.State.Sync) return World.Server.State.MailsOf(uid).SingleOrDefault(m => m.Data == "12:1"); };
        Assert.True(World.Run(() => reward() != null));
        GameServer.Mail mail = reward();
        // The title is "i:" followed by commonText["466"], and the sender is the player's own
        // nickname.
        Assert.Equal("i:ending reward", mail.Title);
        Assert.Equal(gm.Userinfo.basic.Nickname, mail.SenderName);
        JObject jang = (JObject)JObject.Parse(ServerValue("cinema"))["Level"]["Jang"];
        Assert.Contains(9, jang["clearChap"].Select(c => (int)c));
        // endingChap must hold only 9, and playChap must go back to 0.
        Assert.Equal(new[] { 9 }, jang["endingChap"].Select(c => (int)c));
        Assert.Equal(0, (int)jang["playChap"]);
        Assert.Equal("ending seen", PopupText());
        Assert.Empty(EngineLoop.Exceptions);
    }

    static string PopupText()
    {
        // Returns null while no popup is open, so a World.Run wait on it cannot throw.
        return PopupManager.instance.popup == null ? null
            : PopupManager.instance.popup.transform.FindChild("UI/msg").GetComponent<UILabel>().text;
    }

    [Fact]
    public void SceneEndWithTooFewPensForTheNextSceneTakesNoPens()
    {
        JObject commands = Script(
            (1, Cmd("TALK_CALL", "장우원", "1")),
            (2, Cmd("END")),
            (3, Cmd("SC_END")));
        // Only 2 pens against the 3 that scene 2 costs.
        GameManager gm = CinemaScenes.Play(new Level(new List<int> { 0 }, 1, 0, 1), 1, 1, commands, TalkThenEnd,
            new Dictionary<string, string> { ["pen"] = "2" });
        Said("See you tomorrow.");
        Assert.True(World.Run(() => CinemaScenes.DialogOpen()));
        CinemaScenes.DialogButton().OnClick();
        Assert.True(World.Run(() => PopupManager.instance.popup != null));
        ClickYes();
        // The shortfall shows commonText["146"]. The pens on both sides, the client's sceneid and
        // the stored playScene must all stay as they were.
        Assert.True(World.Run(() => PopupText() == "not enough pens"));
        World.Settle();
        Assert.Equal("2", ServerValue("pen"));
        Assert.Equal(2, gm.Userinfo.basic.Pen);
        Assert.Equal(1, gm.sceneid);
        Assert.Equal(0, (int)JObject.Parse(ServerValue("cinema"))["Level"]["Jang"]["playScene"]);
    }

    [Fact]
    public void ChapterSevenEndSavesTheChapterAndAsksForARouteWithoutAMail()
    {
        JObject commands = Script(
            (1, Cmd("TALK_CALL", "장우원", "1")),
            (2, Cmd("END")),
            (3, Cmd("CH_END")));
        List<int> cleared = new List<int> { 0, 1, 2, 3, 4, 5, 6 };
        // Chapter 7 cleared with CH_END: the route popup must show, and no mail may be sent.
        CinemaScenes.Play(new Level(cleared, 7, 2, 3, 0, null, 30), 7, 3, commands, TalkThenEnd);
        Said("See you tomorrow.");
        Assert.True(World.Run(() => CinemaScenes.DialogOpen()));
        CinemaScenes.DialogButton().OnClick();

        Assert.True(World.Run(() => PopupText() == "choose a route"));
        JObject jang = (JObject)JObject.Parse(ServerValue("cinema"))["Level"]["Jang"];
        Assert.Contains(7, jang["clearChap"].Select(c => (int)c));
        Assert.Equal(0, (int)jang["playChap"]);
        World.Settle();
        // The mail list is read under the same Sync lock as every other server read.
        lock (World.Server.State.Sync)
            Assert.DoesNotContain(World.Server.State.MailsOf(AManager.instance.uid), m => m.Data == "12:1" || m.Data == "13:3000");
    }
}
