using System.Collections.Generic;
using GameServer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static OptionScenes;

/// <summary>
/// The editor tools GameManager adds at boot, and the Net_ST test panel: each public
/// method called as the editor would, checking what reached the server stand-in.
/// </summary>
public class EditorToolsTests
{
    [Fact]
    public void ChaterPlayEditSavesTheChosenCinemaStateOfTheTarget()
    {
        GameManager gm = Boot();
        Account me = LogIn();
        gm.Userinfo.cinemalevel.create_Cinmea();
        ChaterPlay_Edit edit = gm.GetComponent<ChaterPlay_Edit>();
        edit.playChapter = 3;
        edit.playScene = 2;
        edit.clearScene = 5;
        edit.clearChapter = new List<int> { 0, 1, 2 };

        edit.Server_Save();

        Assert.True(World.Run(() => me.Get("cinema") != string.Empty));
        JObject jang = (JObject)JObject.Parse(me.Get("cinema"))["Level"]["Jang"];
        Assert.Equal(3, (int)jang["playChap"]);
        Assert.Equal(2, (int)jang["playScene"]);
        Assert.Equal(5, (int)jang["clearScene"]);
        Assert.Equal(new[] { 0, 1, 2 }, jang["clearChap"].ToObject<int[]>());
    }

    [Fact]
    public void MissionPlayEditSavesAFreshMissionTableForTheTarget()
    {
        GameManager gm = Boot();
        Account me = LogIn();
        gm.Userinfo.mission.create_CheckList();   // as the account's creation made it
        gm.Userinfo.basic.target = ENUM_GROUP.TargetsName.Im;

        gm.GetComponent<MissionPlay_Edit>().Server_Save();

        Assert.True(World.Run(() => me.Get("mission") != string.Empty));
        JArray missions = (JArray)JObject.Parse(me.Get("mission"))["CheckList"]["Im"]["missionList"];
        Assert.Equal(new[] { 4, 8, 10, 12 }, new[] { (int)missions[0]["chapt"], (int)missions[1]["chapt"], (int)missions[2]["chapt"], (int)missions[3]["chapt"] });
        Assert.Equal(150, (int)missions[0]["needvalue"][0]);
    }

    [Fact]
    public void PostEditorSendsABeautyMailAndAppendsTheNickToTheBeautyList()
    {
        GameManager gm = Boot();
        string myNick = World.NewId("me");
        Account me = LogIn(myNick);
        string otherNick = World.NewId("to");
        Account other = Other(otherNick);
        PostEditor_Control post = gm.GetComponent<PostEditor_Control>();
        post.send_beauty.to_Nick = otherNick;
        post.send_beauty.title = "pretty";

        post.Request_Beauty();

        Assert.True(World.Run(() => me.Get("beauty_list") != string.Empty));
        Assert.Contains(World.Server.State.MailsOf(other.Uid), m => m.Title == "b:pretty" && m.SenderName == myNick && m.Data == "1");
        Assert.Contains(otherNick, me.Get("beauty_list"));
        Assert.Equal(1, gm.Userinfo.mailCount);
    }

    [Fact]
    public void SnsEditorSendsAFriendRequestToTheNick()
    {
        GameManager gm = Boot();
        Account me = LogIn(World.NewId("me"));
        string otherNick = World.NewId("fr");
        Account other = Other(otherNick);
        int before = World.Server.ReceivedRequests().Count;

        gm.GetComponent<SNS_EditorControl>().Request_RequestFriend(otherNick);

        Assert.True(World.Run(() => other.Requests.Exists(r => r.FromUid == me.Uid)));
        Assert.Contains(RequestsSince(before), r => r.StartsWith("friend|") && r.Contains(otherNick));
    }

    /// <summary>The Net_ST test panel: its result label and the inputs its buttons read.</summary>
    static NetExampleObject NetExamplePanel()
    {
        GameObject root = World.UIRoot();
        NetExampleObject panel = World.Add<NetExampleObject>(root, "Net Example");
        panel.m_result_Label = World.Child(panel.gameObject, "Result");
        panel.m_result_Label.AddComponent<UILabel>();
        panel.m_result_Label.AddComponent<TweenColor>();
        World.Add<UIInput>(panel.gameObject, "Account Id TextBox");
        foreach (string input in new[] { "Pass", "Name", "Value" })
            World.Add<UIInput>(panel.gameObject, input);
        World.Activate(root);
        return panel;
    }

    static GameObject Input(NetExampleObject panel, string name, string value = null)
    {
        GameObject go = panel.transform.Find(name).gameObject;
        if (value != null) go.GetComponent<UIInput>().value = value;
        return go;
    }

    [Fact]
    public void NetExamplePanelJoinsLogsInAndSetsAValue()
    {
        Boot();
        NetExampleObject panel = NetExamplePanel();
        World.Settle();
        string id = World.NewId("net");
        UILabel result = panel.m_result_Label.GetComponent<UILabel>();

        panel.Click_Join(Input(panel, "Account Id TextBox", id), Input(panel, "Pass", "secret"));
        Assert.True(World.Run(() => Input(panel, "Account Id TextBox").GetComponent<UIInput>().value != id));
        string uid = Input(panel, "Account Id TextBox").GetComponent<UIInput>().value;
        Assert.Equal(uid, result.text);
        Account account = World.Server.State.FindByUid(uid);
        Assert.Equal(id, account.LoginId);

        panel.Click_Login(Input(panel, "Account Id TextBox"), Input(panel, "Pass"));
        Assert.True(World.Run(() => World.Server.IsOnline(uid)));

        panel.Click_PrivateValSet(Input(panel, "Name", "memo"), Input(panel, "Value", "a|b"));
        Assert.True(World.Run(() => account.Get("memo") == "a|b"));
        Assert.True(World.Run(() => result.text == "ok"));
    }
}
