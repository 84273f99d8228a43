using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

/// <summary>
/// What the option, attendance, coupon and editor-tool tests share: a logged-in player made
/// through Net_ST join/login as the game does it, and the prefabs their screens load.
/// </summary>
public static class OptionScenes
{
    /// <summary>Boots to the title scene and waits until it is on the scene stack.</summary>
    public static GameManager Boot()
    {
        GameManager gm = World.Boot(name => World.TitleScene());
        Assert.True(World.Run(() => gm.SceneStack.Count == 1 && gm.GetComponent<Title>() != null));
        World.Settle();
        return gm;
    }

    /// <summary>
    /// Joins and logs in a new account (jo, then login, as GuestCreate_Model does) and gives the
    /// game the basic record and uid the login screen would have set. Returns the server account.
    /// </summary>
    public static Account LogIn(string nick = null)
    {
        string[] record = World.SignUp("opt", a =>
        {
            if (nick != null) World.Server.State.SetValue(a, "nick", nick);
        });
        string id = record[1], uid = record[0];
        Account account = World.Server.State.FindByUid(uid);
        AManager.instance.uid = uid;
        GameManager.Instance.Userinfo.basic = new UserInfomation_BasicInfo(id, uid, nick ?? string.Empty, "Hero",
            ENUM_GROUP.TargetsName.Jang, 0, 0, new int[4], new int[4], "100:0", 5, 30, 0, false, ENUM_GROUP.Login_Type.Guest);
        return account;
    }

    /// <summary>Another account with a nickname, for mail and friend requests.</summary>
    public static Account Other(string nick)
    {
        Account other = World.Server.State.CreateAccount(World.NewId("other"), "x");
        World.Server.State.SetValue(other, "nick", nick);
        return other;
    }

    /// <summary>Request frames received since the given count.</summary>
    public static List<string> RequestsSince(int count)
    {
        return World.Server.ReceivedRequests().Skip(count).ToList();
    }

    /// <summary>The root of a new prefab: nothing built under it wakes until it is instantiated.</summary>
    public static GameObject PrefabRoot(string name)
    {
        return EngineLoop.MarkAsPrefab(new GameObject(name));
    }

    /// <summary>Fills the blank inspector fields of everything under a prefab, as the prefab would have them wired.</summary>
    public static GameObject Filled(GameObject root)
    {
        foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            Player.Boot.Fill(mb);
        }
        return root;
    }

    /// <summary>A new object that stays inactive, so the components added to it do not wake.</summary>
    public static GameObject Asleep(string name)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The lobby's GamePlay_Base as GameManager's scene UI, for the handlers that start its
    /// coroutines by name. Its own Start (the lobby's loading, another job) is kept from running.
    /// </summary>
    public static GamePlay_Base Lobby(GameManager gm)
    {
        World.Activate(World.UIRoot());
        GamePlay_Base lobby = gm.gameObject.AddComponent<GamePlay_Base>();
        lobby.enabled = false;
        lobby.sceneName = new GameObject("Name Label").AddComponent<UILabel>();
        gm.baseUI = lobby;
        return lobby;
    }

    /// <summary>The text of the popup now shown.</summary>
    public static string PopupText()
    {
        GameObject popup = PopupManager.instance.popup;
        return popup == null ? null : popup.transform.FindChild("UI/msg").GetComponent<UILabel>().text;
    }

    /// <summary>Presses the popup's Yes button.</summary>
    public static void PopupYes()
    {
        PopupManager.instance.popup.transform.FindChild("UI/Yes Button").GetComponent<UIButton>().OnClick();
    }

    /// <summary>Runs a test with these UI texts in the common text table, then puts the table back.</summary>
    public static void WithTexts(Dictionary<int, string> texts, System.Action test)
    {
        Newtonsoft.Json.Linq.JObject saved = AManager.commonText;
        Newtonsoft.Json.Linq.JObject table = new Newtonsoft.Json.Linq.JObject();
        foreach (KeyValuePair<int, string> t in texts)
            table[t.Key.ToString()] = t.Value;
        AManager.commonText = table;
        try { test(); }
        finally { AManager.commonText = saved; }
    }

    /// <summary>A saved file in the game's documents folder.</summary>
    public static string DocumentsFile(string name)
    {
        string path = AManager.getPathForDocumentsFile_2(name);
        return File.Exists(path) ? File.ReadAllText(path) : null;
    }
}
