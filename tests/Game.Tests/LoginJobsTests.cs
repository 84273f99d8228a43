/*
 * Drives the title screen's login flows end to end against the in-process game server. Each test
 * boots to the title, then seeds or creates an account in World.Server.State and clicks the real
 * NGUI buttons. It pumps the engine with World.Run until a condition holds, then checks the
 * requests the server received and the state both sides ended with. Requests are compared after
 * Strip drops their second field, so the asserts match only command and arguments, and Since(mark)
 * limits them to what the test itself caused. The constructor fills AManager.commonText so that
 * popups can be compared to short strings, and Dispose clears it again.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>Guest login, guest sign-up, password reset, AnySDK login, nickname.</summary>
public class LoginJobsTests : System.IDisposable
{
    // The common texts the checked popups show (the table itself is an encrypted resource).
    public LoginJobsTests()
    {
        // The AnySDK sign-up test asserts this flag is false when it ends, so each test has to
        // start from false rather than inherit a value from an earlier test.
        AManager.isReading = false;   // a static that World.Fresh does not reset
        // Popups build their message from these entries, sometimes around an id: sign-up shows id
        // + "\nuse it?", then id + " created", and a refused id shows id + " is taken". That is
        // why some values begin with a space.
        AManager.commonText = JObject.Parse(@"{ ""131"": ""wrong password"", ""139"": "" created"",
            ""154"": ""nick taken"", ""141"": ""password changed"", ""160"": ""bad nick"", ""178"": ""banned word"",
            ""130"": "" is taken"", ""155"": ""use it?"", ""387"": ""first pet?"",
            ""144"": ""the story begins"" }");
    }

    /// <summary>
    /// Runs after every test, so a later test class never sees this class's texts in the static
    /// table.
    /// </summary>
    public void Dispose()
    {
        AManager.commonText = null;
    }

    /// <summary>World.Run, telling the engine's caught exceptions when the condition never held.</summary>
    static void Until(System.Func<bool> cond, string what)
    {
        // World.Run returns false when the condition never held. The failure message then lists
        // each exception the engine caught as "Type: message @ first stack line", joined by " / ",
        // so a stalled flow shows its cause.
        Assert.True(World.Run(cond), what + "; engine: "
            + string.Join(" / ", EngineLoop.Exceptions.Select(e => e.GetType().Name + ": " + e.Message + " @ " + e.StackTrace?.Split('\n').FirstOrDefault())));
    }

    static string PopupText()
    {
        // Null when no popup is open, which lets World.Run conditions poll this before the popup
        // exists.
        GameObject popup = PopupManager.instance.popup;
        return popup == null ? null : popup.transform.FindChild("UI/msg").GetComponent<UILabel>().text;
    }

    static void PopupYes()
    {
        // Needs an open popup; with none, the member access on a null popup throws.
        PopupManager.instance.popup.transform.FindChild("UI/Yes Button").GetComponent<UIButton>().OnClick();
    }

    static void Click(Component panel, string path)
    {
        LoginScenes.Find<UIButton>(panel, path).OnClick();
    }

    /// <summary>
    /// The password in the form the server stores it: the string form of Net_ST.I.GetHash. The
    /// tests compare Account.Password and the login requests against this.
    /// </summary>
    static string Hash(string pw) { return Net_ST.I.GetHash(pw).ToString(); }

    /// <summary>An account as a returning player has it: named, with saved cinema and mission data.</summary>
    static Account Seed(string id, string pw, string nick, string target)
    {
        // The account is stored with the hashed password, and with a question and answer that the
        // password reset test answers.
        Account a = World.Server.State.CreateAccount(id, Hash(pw));
        a.PwQuestion = "pet?";
        a.PwAnswer = "cat";
        World.Server.State.SetValue(a, "nick", nick);
        World.Server.State.SetValue(a, "hero_name", "Ann");
        // The target value decides where login ends: "none" leads the guest test to FIELD, while
        // the AnySDK test seeds "1" and reaches CATSLE.
        World.Server.State.SetValue(a, "target", target);
        UserInfomation_CinemaLevel cinema = new UserInfomation_CinemaLevel();
        // Cinema and mission data are serialized from freshly created objects, so login finds
        // saved progress as it would for a returning player.
        cinema.create_Cinmea();
        World.Server.State.SetValue(a, "cinema", JsonConvert.SerializeObject(cinema));
        UserInfomation_Mission mission = new UserInfomation_Mission();
        mission.create_CheckList();
        World.Server.State.SetValue(a, "mission", JsonConvert.SerializeObject(mission));
        return a;
    }

    /// <summary>The requests the server got since the mark.</summary>
    static List<string> Since(int mark)
    {
        // mark is the request count a test reads before it acts, so only that test's traffic is
        // returned.
        return World.Server.ReceivedRequests().Skip(mark).ToList();
    }

    /// <summary>Whether a request began so, written without its chunk ("cmd|arg|arg").</summary>
    static bool Sent(List<string> reqs, string start)
    {
        // Compares against the stripped frame, so start is written as "cmd|arg|..." without the
        // chunk field.
        return reqs.Any(r => Strip(r).StartsWith(start));
    }

    static void AssertSent(List<string> reqs, string start)
    {
        Assert.True(Sent(reqs, start), "not sent: " + start + "; got: " + string.Join(" / ", reqs.Select(Strip)));
    }

    // The frame without its chunk: "cmd|chunk|rest" -> "cmd|rest".
    static string Strip(string frame)
    {
        // Frames with no '|' come back unchanged.
        int p1 = frame.IndexOf('|');
        if (p1 < 0) return frame;
        int p2 = frame.IndexOf('|', p1 + 1);
        // With only one '|', just the command is kept ("ge|x" -> "ge"). Otherwise the second field
        // is removed: "login|c|7|h|" -> "login|7|h|".
        return p2 < 0 ? frame.Substring(0, p1) : frame.Substring(0, p1) + "|" + frame.Substring(p2 + 1);
    }

    static GuestJoin_Manager OpenGuestLogin(Title title)
    {
        title.startButton.OnClick();
        // Waits for both the manager and its UI, so callers can use panel.UI at once. Settle then
        // lets the opening frames finish.
        Assert.True(World.Run(() => GuestJoin_Manager.instance != null && GuestJoin_Manager.instance.UI != null));
        World.Settle();
        return GuestJoin_Manager.instance;
    }

    [Fact]
    public void GuestLoginLoadsTheAccountRegistersThePushIdAndPlaysThePrologue()
    {
        Title title = LoginScenes.BootToTitle();
        Account a = Seed(World.NewId("g"), "secret1", "Mina", "none");
        // Parts and normal items are stored as comma lists; the asserts below expect them as
        // arrays in Userinfo after login.
        World.Server.State.SetValue(a, "all_parts", "101,201,301");
        World.Server.State.SetValue(a, "puton_parts", "101,201");
        World.Server.State.SetValue(a, "normal_items", "3,0,5");
        Application.platform = RuntimePlatform.Android;
        int mark = World.Server.ReceivedRequests().Count;

        GuestJoin_Manager panel = OpenGuestLogin(title);
        panel.UI.idInput.value = a.LoginId;
        panel.UI.pwInput.value = "secret1";
        // Ticking save is what makes the login write guest_uid and guest_pw to PlayerPrefs, which
        // the asserts near the end check.
        panel.gui.toggleSave.Set(true, true);
        LoginScenes.Find<UIButton>(panel.UI, "buttons/login").OnClick();

        Until(() => Application.loadedLevelName == "FIELD", "the login did not reach the field");
        List<string> reqs = Since(mark);
        // "id||" is the id lookup with an empty field left after Strip, followed by the login id.
        AssertSent(reqs, "id||" + a.LoginId);
        AssertSent(reqs, "login|" + a.Uid + "|" + Hash("secret1") + "|");
        AssertSent(reqs, "ge|mission");
        AssertSent(reqs, "pv|charge_time");
        AssertSent(reqs, "se|app_ver|" + Application.version + "|push_id|");
        AssertSent(reqs, "pv|event_urls|big");

        UserInfomation info = GameManager.Instance.Userinfo;
        Assert.Equal(a.Uid, info.basic.uId);
        Assert.Equal(a.LoginId, info.basic.id);
        Assert.Equal("Mina", info.basic.Nickname);
        // 300 is the value expected in Userinfo once the pv|charge_time request has been made.
        Assert.Equal(300, info.basic.MAX_CHARGETIME);
        Assert.Equal(new[] { 101, 201, 301 }, info.partsitems.MyAllParts);
        Assert.Equal(new[] { 101, 201 }, info.partsitems.MyPutOnParts);
        Assert.Equal(new[] { 3, 0, 5 }, info.normalitems.SaveNormaldata);
        // Four cinema levels are the count that a freshly created cinema record holds.
        Assert.Equal(4, info.cinemalevel.Level.Count);
        Assert.NotNull(info.mission);
        Assert.Equal(a.Uid, PlayerPrefs.GetString("guest_uid"));
        Assert.Equal("secret1", PlayerPrefs.GetString("guest_pw"));
        Assert.Equal("Story_prologue_korean", GameManager.Instance.scenarioDialogue);
    }

    [Fact]
    public void AWrongPasswordShowsItsPopupAndLoadsNothing()
    {
        Title title = LoginScenes.BootToTitle();
        Account a = Seed(World.NewId("g"), "secret1", "Mina", "none");
        int mark = World.Server.ReceivedRequests().Count;

        GuestJoin_Manager panel = OpenGuestLogin(title);
        panel.UI.idInput.value = a.LoginId;
        panel.UI.pwInput.value = "wrong12";
        Click(panel.UI, "buttons/login");

        // "wrong password" is common text 131, so this waits for the refusal popup itself.
        Assert.True(World.Run(() => PopupText() == "wrong password"));
        World.Settle();
        // After the refusal the login button is enabled again, no mission data is fetched,
        // Userinfo stays empty and the scene stays TITLE.
        Assert.True(LoginScenes.Find<UIButton>(panel.UI, "buttons/login").enabled);
        Assert.False(Sent(Since(mark), "ge|mission"));
        Assert.Null(GameManager.Instance.Userinfo.basic);
        Assert.Equal("TITLE", Application.loadedLevelName);
    }

    [Fact]
    public void AGuestLoginReplyThatDoesNotParseEndsTheLoadingAndReenablesTheLoginButton()
    {
        Title title = LoginScenes.BootToTitle();
        Account a = Seed(World.NewId("g"), "secret1", "Mina", "none");
        // An empty inventory size is stored on the account, so the login reply cannot be parsed on
        // the client.
        World.Server.State.SetValue(a, "inven_max", string.Empty);   // stored without an inventory size
        int mark = World.Server.ReceivedRequests().Count;

        GuestJoin_Manager panel = OpenGuestLogin(title);
        panel.UI.idInput.value = a.LoginId;
        panel.UI.pwInput.value = "secret1";
        UIButton login = LoginScenes.Find<UIButton>(panel.UI, "buttons/login");
        login.OnClick();

        // Failure is detected when three things have happened: the login request was sent, the
        // button is enabled again, and ScreenManager's loading panel is hidden.
        Until(() => Sent(Since(mark), "login|" + a.Uid + "|") && login.enabled
            && !ScreenManager.Instance.panelObj.activeSelf, "the failed login did not end");
        World.Settle();
        Assert.Null(GameManager.Instance.Userinfo.basic);
        Assert.Equal("TITLE", Application.loadedLevelName);
    }

    /// <summary>Guest sign-up up to the id check: the login panel's create button, both consents, the id.</summary>
    static GuestCreate_Manager SignUp(Title title, string id)
    {
        GuestJoin_Manager login = OpenGuestLogin(title);
        Click(login.UI, "buttons/create");
        Assert.True(World.Run(() => Policy_Manager.instance != null));
        World.Settle();
        Policy_Manager policy = Policy_Manager.instance;
        GameObject ok = policy.transform.FindChild("UI/Buttons/ok Button").gameObject;
        // The ok button stays hidden until both consent toggles are on; after only the first it is
        // still hidden.
        Assert.False(ok.activeSelf);
        LoginScenes.Find<UIToggle>(policy, "UI/Buttons/Toggle 1").value = true;
        Assert.False(ok.activeSelf);
        LoginScenes.Find<UIToggle>(policy, "UI/Buttons/Toggle 2").value = true;
        Assert.True(ok.activeSelf);
        ok.GetComponent<UIButton>().OnClick();

        Assert.True(World.Run(() => GuestCreate_Manager.instance != null && GuestCreate_Manager.instance.UI != null));
        World.Settle();
        GuestCreate_Manager create = GuestCreate_Manager.instance;
        create.UI.idInput.value = id;
        // Check sends the id to the server; the caller waits for either the "use it?" or the "is
        // taken" popup.
        Click(create.UI, "buttons/check");
        return create;
    }

    /// <summary>The free id taken, the password and answer filled in, the sign-up confirmed.</summary>
    static void FillAndSend(GuestCreate_Manager create, string id, string pw)
    {
        // The popup shows the id, then a newline, then common text 155.
        Assert.True(World.Run(() => PopupText() == id + "\nuse it?"));
        PopupYes();
        World.Settle();
        create.gui.inputPW.value = pw;
        create.gui.inputPWCheck.value = pw;
        create.gui.inputAnswer.value = "cat";
        Click(create.UI, "buttons/ok/ok");
        // The ok button opens a confirmation popup, and this yes sends the sign-up.
        PopupYes();
    }

    [Fact]
    public void GuestSignUpWithConsentJoinsSavesTheStartDataAndOpensTheNamePanel()
    {
        Title title = LoginScenes.BootToTitle();
        string id = World.NewId("n");
        int mark = World.Server.ReceivedRequests().Count;

        NamePanel(title, id);

        Account a = World.Server.State.FindByLoginId(id);
        Assert.NotNull(a);
        Assert.Equal(Hash("secret1"), a.Password);
        Assert.Equal("cat", a.PwAnswer);
        // The question comes from common text 387, not from anything the test typed.
        Assert.Equal("first pet?", a.PwQuestion);
        Assert.Equal("google", a.Store);
        Assert.NotEqual(string.Empty, a.Get("cinema"));
        Assert.NotEqual(string.Empty, a.Get("mission"));
        Assert.Equal(Application.version, a.Get("app_ver"));
        List<string> reqs = Since(mark);
        AssertSent(reqs, "login|" + a.Uid + "|" + Hash("secret1") + "|");
        AssertSent(reqs, "pv|charge_time");
        UserInfomation info = GameManager.Instance.Userinfo;
        Assert.Equal(id, info.basic.id);
        Assert.Equal(a.Uid, info.basic.uId);
        Assert.Equal(300, info.basic.MAX_CHARGETIME);
        // A new account starts owning parts 21 and 22.
        Assert.Equal(new[] { 21, 22 }, info.partsitems.MyAllParts);
        // Sign-up also writes the cinema level file to the documents folder.
        Assert.True(System.IO.File.Exists(AManager.getPathForDocumentsFile(AManager.CINEMALEVEL_PATH)));
    }

    [Fact]
    public void ATakenIdIsRefusedAtTheCheck()
    {
        Title title = LoginScenes.BootToTitle();
        Account taken = Seed(World.NewId("t"), "secret1", "Mina", "none");
        int accounts = World.Server.State.Accounts.Count;

        GuestCreate_Manager create = SignUp(title, taken.LoginId);

        Assert.True(World.Run(() => PopupText() == taken.LoginId + " is taken"));
        World.Settle();
        // The password row's parent stays hidden, so a taken id never moves the form on to its
        // password step, and the account count stays the same.
        Assert.False(create.gui.inputPW.transform.parent.gameObject.activeSelf);
        Assert.Equal(accounts, World.Server.State.Accounts.Count);
    }

    [Fact]
    public void PasswordResetWithTheAnswerSavesTheNewHashAndLogsOut()
    {
        Title title = LoginScenes.BootToTitle();
        Account a = Seed(World.NewId("p"), "secret1", "Mina", "none");
        int mark = World.Server.ReceivedRequests().Count;

        Click(OpenGuestLogin(title).UI, "buttons/pwchange");
        // The reset panel replaces the login panel, so both conditions are waited for before the
        // test uses its UI.
        Until(() => GuestPWCh_Manager.instance != null && GuestJoin_Manager.instance == null, "the reset panel did not open");
        World.Settle();
        GuestPWCh_UI ui = GuestPWCh_Manager.instance.UI;
        ui.gui.inputID.value = a.LoginId;
        Click(ui, "buttons/id find");
        // The id lookup fills in the question stored by Seed ("pet?").
        Assert.True(World.Run(() => ui.gui.pwQuestion.text == "pet?"));
        ui.gui.inputAnswer.value = "cat";
        Click(ui, "buttons/answer");
        Assert.True(World.Run(() => ui.gui.inputPW.gameObject.activeSelf));
        ui.gui.inputPW.value = "newpw12";
        ui.gui.inputPWCheck.value = "newpw12";
        Click(ui, "buttons/change");
        Assert.True(World.Run(() => PopupText() == "password changed"));
        PopupYes();
        // Time is read here to measure the close that the existing comment below describes.
        float closing = Time.time;

        Assert.True(World.Run(() => GuestPWCh_Manager.instance == null && Sent(Since(mark), "logout|")));
        // The panel waits for the logout reply, then plays its 0.25 s close before it goes.
        Assert.True(Time.time - closing >= 0.25f);
        Assert.Equal(Hash("newpw12"), a.Password);
        List<string> reqs = Since(mark);
        AssertSent(reqs, "id||" + a.LoginId);
        // The answer is sent in plain text after the uid in a login_p request; the new password
        // goes only as its hash in "se|password|".
        AssertSent(reqs, "login_p|" + a.Uid + "|cat|");
        AssertSent(reqs, "se|password|" + Hash("newpw12"));
        Assert.Equal(a.Uid, AManager.instance.uid);
        // The logout takes the account offline on the server, and the title's start button is
        // shown again.
        Assert.True(World.Run(() => !World.Server.IsOnline(a.Uid)));
        Assert.True(title.startButton.gameObject.activeSelf);
    }

    [Fact]
    public void AnySdkSignInJoinsANewAccountAndOpensTheNamePanel()
    {
        // Booting in Chinese is what gives the title an anySDKModel; the assert checks that before
        // it is used.
        Title title = LoginScenes.BootToTitle(SystemLanguage.Chinese);
        Assert.NotNull(title.anySDKModel);
        string sdkId = World.NewId("ch");

        // Called as the SDK's result callback would be. For an unknown id it creates an account
        // whose password is the hash of the SDK id, with store "anysdk".
        title.anySDKModel.ResultAnySDKLoign(sdkId, sdkId, "anysdk");

        Until(() => title.userNick.gameObject.activeSelf, "the name panel did not open");
        Account a = World.Server.State.FindByLoginId(sdkId);
        Assert.NotNull(a);
        Assert.Equal(Hash(sdkId), a.Password);
        Assert.Equal("anysdk", a.Store);
        Assert.NotEqual(string.Empty, a.Get("cinema"));
        Assert.NotEqual(string.Empty, a.Get("mission"));
        Assert.Equal(a.Uid, PlayerPrefs.GetString("guest_uid"));
        Assert.Equal(sdkId, PlayerPrefs.GetString("guest_id"));
        Assert.Equal(a.Uid, GameManager.Instance.Userinfo.basic.uId);
        Assert.Equal(300, GameManager.Instance.Userinfo.basic.MAX_CHARGETIME);
        Assert.False(AManager.isReading);   // the back button works again
    }

    [Fact]
    public void AnySdkSignInOfAKnownAccountLogsInAndGoesToTheCastle()
    {
        Title title = LoginScenes.BootToTitle(SystemLanguage.Chinese);
        string sdkId = World.NewId("ch");
        Account a = Seed(sdkId, sdkId, "Lin", "1");
        int mark = World.Server.ReceivedRequests().Count;

        title.anySDKModel.ResultAnySDKLoign(sdkId, sdkId, "anysdk");

        Until(() => Application.loadedLevelName == "CATSLE", "the login did not reach the castle");
        List<string> reqs = Since(mark);
        AssertSent(reqs, "login|" + a.Uid + "|" + Hash(sdkId) + "|");
        AssertSent(reqs, "ge|mission");
        // A known account is only logged in: no "jo|" request is sent.
        Assert.False(Sent(reqs, "jo|"));
        UserInfomation_BasicInfo basic = GameManager.Instance.Userinfo.basic;
        Assert.Equal(a.Uid, basic.uId);
        Assert.Equal("Lin", basic.Nickname);
        // The seeded target "1" comes back as the enum value 1.
        Assert.Equal((ENUM_GROUP.TargetsName)1, basic.target);
        Assert.Equal(300, basic.MAX_CHARGETIME);
    }

    /// <summary>Guest sign-up to its end: a new guest account, left on the name panel.</summary>
    static UserNick NamePanel(Title title, string id)
    {
        FillAndSend(SignUp(title, id), id, "secret1");
        Assert.True(World.Run(() => PopupText() == id + " created"));
        PopupYes();
        // The name panel opens once the creation popup is accepted and the sign-up manager is
        // gone.
        Assert.True(World.Run(() => title.userNick.gameObject.activeSelf && GuestCreate_Manager.instance == null));
        World.Settle();
        return title.userNick;
    }

    [Fact]
    public void NicknameAndHeroineNameAreSavedAndThePrologueStarts()
    {
        Title title = LoginScenes.BootToTitle();
        UserNick panel = NamePanel(title, World.NewId("n"));
        string nick = World.NewId("m");
        GameObject reconfirm = panel.transform.FindChild("ReConfirm").gameObject;

        panel.UserNickNameInput.value = nick;
        // Each name goes through a check button and then the ReConfirm ok; the heroine name input
        // appears only after the nickname has been confirmed.
        Click(panel, "Input Panel/UserName Input/Check Button");
        Assert.True(World.Run(() => reconfirm.activeSelf));
        Click(panel, "ReConfirm/ok Button");
        Assert.True(panel.gui.inputName.gameObject.activeSelf);
        panel.gui.inputName.value = "Ann";
        Click(panel, "Input Panel/CharacterName Input/Check Button");
        Assert.True(reconfirm.activeSelf);
        Click(panel, "ReConfirm/ok Button");
        // Common text 144 is shown last; accepting it starts the PROMOTION scene with the prologue
        // dialogue.
        Assert.True(World.Run(() => PopupText() == "the story begins"));
        PopupYes();

        Until(() => Application.loadedLevelName == "PROMOTION", "the prologue did not start");
        Account a = World.Server.State.FindByUid(AManager.instance.uid);
        Assert.Equal(nick, a.Nick);
        Assert.Equal("Ann", a.Get("hero_name"));
        Assert.Equal(nick, GameManager.Instance.Userinfo.basic.Nickname);
        Assert.Equal("Ann", GameManager.Instance.Userinfo.basic.Charactername);
        Assert.Equal("Story_prologue_korean", GameManager.Instance.scenarioDialogue);
    }

    [Fact]
    public void ATakenNicknameIsRefused()
    {
        Title title = LoginScenes.BootToTitle();
        string taken = World.NewId("m");
        Seed(World.NewId("t"), "secret1", taken, "none");
        UserNick panel = NamePanel(title, World.NewId("n"));
        int mark = World.Server.ReceivedRequests().Count;

        panel.UserNickNameInput.value = taken;
        Click(panel, "Input Panel/UserName Input/Check Button");

        Assert.True(World.Run(() => PopupText() == "nick taken"));
        // The refusal comes from the server: an "exist|nick|" request is sent, ReConfirm stays
        // closed and the stored nick stays empty.
        AssertSent(Since(mark), "exist|nick|" + taken);
        Assert.False(panel.transform.FindChild("ReConfirm").gameObject.activeSelf);
        Assert.Equal(string.Empty, World.Server.State.FindByUid(AManager.instance.uid).Nick);
    }

    [Fact]
    public void ANicknameWithABannedWordIsRefusedBeforeTheServerIsAsked()
    {
        Title title = LoginScenes.BootToTitle();
        UserNick panel = NamePanel(title, World.NewId("n"));
        // The banned-word table is a hidden resource: the test puts it where UserNick.Start would.
        typeof(UserNick).GetField("nickFilter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .SetValue(panel, JObject.Parse(@"{ ""1"": { ""word"": ""badword"" } }"));
        int mark = World.Server.ReceivedRequests().Count;

        // Upper-case letters around the banned entry are still refused, so the test expects the
        // match to ignore case and to find the word inside a longer name.
        panel.UserNickNameInput.value = "myBADWORD1";
        Click(panel, "Input Panel/UserName Input/Check Button");

        Assert.True(World.Run(() => PopupText() == "banned word"));
        // Raw frames are checked here; since "exist" is the command field, no chunk needs
        // stripping.
        Assert.DoesNotContain(Since(mark), r => r.StartsWith("exist"));
        Assert.False(panel.transform.FindChild("ReConfirm").gameObject.activeSelf);
    }
}
