/*
 * Drives the attendance board, coupon, option panel, achievements and extra-character unlock
 * through the same entry points the game uses, then checks both what shows on screen and what
 * reached the server. Each test boots to the title, logs in a fresh account through the shared
 * helpers, and registers prefab factories before triggering the handler, because the game loads
 * those panels by resource path when they open. World.Run polls a condition while the engine steps
 * frames, and World.Settle lets pending work finish before the next action. Server traffic is
 * judged by taking the request count before an action and reading only the requests that arrive
 * after it.
 */
using System;
using System.Collections.Generic;
using GameServer;
using Jalrato;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;
using static OptionScenes;

/// <summary>
/// Attendance, coupon, option, achievements and the extra-character unlock, each entered where
/// the game enters it.
/// </summary>
public class OptionJobsTests
{
    // ---- scenes and prefabs ----

    /// <summary>Prefabs/Panel/Attendance Panel: the board with its seven days and the check mark.</summary>
    static GameObject AttendancePanel()
    {
        // Marked as a prefab so the AttendanceObject and the children built below stay asleep
        // until the game instantiates this root.
        GameObject root = PrefabRoot("Attendance Panel");
        AttendanceObject board = root.AddComponent<AttendanceObject>();
        // m_panel is the parent under which the board looks for the "Sprite dayN" children, so
        // every day must be created beneath it.
        board.m_panel = World.Child(root, "Days");
        // Seven days, each placed 100 units apart on x, so each day has its own target position
        // for the check mark; day 2 sits at x = 200, which is the position the first attendance
        // test compares against.
        for (int i = 0; i < 7; i++)
        {
            GameObject day = World.Child(board.m_panel, "Sprite day" + i);
            day.transform.position = new Vector3(i * 100, 0, 0);
            // Each day holds an item sprite, a count label and a scaling check sprite, the parts
            // the board fills in per day.
            World.Child(day, "Sprite item").AddComponent<UISprite>();
            World.Child(day, "Label count").AddComponent<UILabel>();
            World.Child(day, "Sprite check").AddComponent<TweenScale>();
        }
        // The moving check mark sits beside Days rather than under it, and carries its own sprite
        // animation.
        board.m_check = World.Child(root, "Check");
        board.m_check.AddComponent<AF_SPRITE_ANI>();
        return Filled(root);
    }

    /// <summary>Prefabs/Panel/Coupon Panel.</summary>
    static GameObject CouponPanel()
    {
        GameObject root = PrefabRoot("Coupon Panel");
        root.AddComponent<CouponObject>();
        root.AddComponent<NguiAnim>();
        return Filled(root);
    }

    /// <summary>Prefabs/Panel/Option Panel: what Option, Option_UI and Option_Swapname look up.</summary>
    static GameObject OptionPanel()
    {
        // The Model child and the Option/UI path must match the names Option looks up, and
        // Option_UI then finds its sliders, toggles and buttons under the group paths built below.
        GameObject root = PrefabRoot("Option Panel");
        root.AddComponent<Option>();
        World.Child(root, "Model");
        World.Add<NguiAnim>(root, "Option");
        GameObject ui = World.Add<Option_UI>(root, "Option/UI").gameObject;
        foreach (string slider in new[] { "BGM", "Voice", "Speed" })
            World.Add<UISlider>(ui, "Slider Group/" + slider);
        foreach (string toggle in new[] { "Effect", "Push" })
            World.Add<UIToggle>(ui, "Toggle Group/" + toggle);
        // These names, including their spaces and case, must match the strings the tests pass to
        // OptionButton, since the lookup is by exact path.
        foreach (string button in new[] { "closed Button", "Policy Button", "NameChange Button", "Credit Button",
            "Request Button", "Help Button", "withdrawal", "Login Button" })
            World.Add<UIButton>(ui, "Button Group/" + button);
        // The login button carries two sprites of its own: one for the platform and one for the
        // sign-in state.
        World.Add<UISprite>(ui, "Button Group/Login Button/Platform Spr");
        World.Add<UISprite>(ui, "Button Group/Login Button/State Sprite");
        // The name-change panel carries both Option_Swapname and an NguiAnim, with its own send,
        // cancel and input children.
        World.Add<Option_Swapname>(ui, "Name Panel");
        World.Add<NguiAnim>(ui, "Name Panel");
        World.Add<UIButton>(ui, "Name Panel/Send Button");
        World.Add<UIButton>(ui, "Name Panel/Cancel Button");
        World.Add<UIInput>(ui, "Name Panel/Input");
        return Filled(root);
    }

    /// <summary>Prefabs/Panel/Credit Panel: the rolling credits and their close button.</summary>
    static GameObject CreditPanel()
    {
        GameObject root = PrefabRoot("Credit Panel");
        // speed is set here; the credit test later waits for the message's local y to pass -600.
        root.AddComponent<Credit_Control>().speed = 60f;
        root.AddComponent<NguiAnim>();
        // The close button is the UI child itself, given a collider alongside the button.
        World.Add<UIButton>(root, "UI");
        World.Add<BoxCollider>(root, "UI");
        return Filled(root);
    }

    /// <summary>Prefabs/Panel/Policy Panel: the terms with their two agree toggles and OK button.</summary>
    static GameObject PolicyPanel()
    {
        GameObject root = PrefabRoot("Policy Panel");
        root.AddComponent<Policy_Manager>();
        World.Add<NguiAnim>(root, "UI");
        World.Add<UIButton>(root, "UI/Buttons/ok Button");
        World.Add<NguiAnim>(root, "UI/Buttons/ok Button");
        // Two agree toggles; when the panel is opened from the option menu, the policy test
        // expects Toggle 1 hidden and the OK button shown.
        World.Add<UIToggle>(root, "UI/Buttons/Toggle 1");
        World.Add<UIToggle>(root, "UI/Buttons/Toggle 2");
        return Filled(root);
    }

    /// <summary>The lobby's home screen model with its "UI" sibling (asleep: only the model is used).</summary>
    static Catsle_Model CatsleModel(bool withControl = false)
    {
        // Built inactive so nothing wakes while children are added; the UI child is also switched
        // off, so after the root is activated at the end only MODEL and the optional control wake.
        GameObject catsle = Asleep("Catsle Panel");
        GameObject ui = World.Child(catsle, "UI");
        ui.SetActive(false);
        // Catsle_UI is added by Type because it is not reachable by name from the test assembly.
        ui.AddComponent(CatsleUIType);
        Catsle_Model model = World.Child(catsle, "MODEL").AddComponent<Catsle_Model>();
        // Only the option-menu attendance test asks for Catsle_Control; the daily-check tests use
        // the bare model.
        if (withControl) catsle.AddComponent<Catsle_Control>();
        catsle.SetActive(true);
        return model;
    }

    /// <summary>The lobby's Catsle_UI as the scene holds it; its handlers are reached as its buttons call them.</summary>
    static MonoBehaviour CatsleUI()
    {
        // The object stays inactive, so the component's own startup never runs; tests reach its
        // handlers by method name through EventDelegate, as its buttons would.
        return (MonoBehaviour)Asleep("Catsle UI").AddComponent(CatsleUIType);
    }

    // Catsle_UI is internal to the game.
    static readonly Type CatsleUIType = typeof(GameManager).Assembly.GetType("Catsle_UI");

    /// <summary>
    /// Opens the option panel the way the lobby does: it registers the prefab, installs a disabled
    /// GamePlay_Base as the scene UI, then starts its optionOpen coroutine by name. It waits until
    /// Option.instance and its UI exist and lets the opening settle, so callers can press buttons
    /// straight away.
    /// </summary>
    static Option OpenOption(GameManager gm)
    {
        Resources.Register("Prefabs/Panel/Option Panel", () => OptionPanel());
        Lobby(gm);
        // Catsle_UI.onClicked_Option: the scene UI starts optionOpen by name.
        gm.baseUI.StartCoroutine("optionOpen");
        // The result of World.Run is asserted, so a panel that never appears fails the test here
        // rather than later.
        Assert.True(World.Run(() => Option.instance != null && Option.instance.UI != null));
        World.Settle();
        return Option.instance;
    }

    static UIButton OptionButton(string name)
    {
        // Buttons are found by exact name under Button Group as OptionPanel made them; a wrong
        // name makes FindChild return null and the GetComponent call throw.
        return Option.instance.UI.transform.FindChild("Button Group/" + name).GetComponent<UIButton>();
    }

    // ---- attendance ----

    [Fact]
    public void AttendanceShowsTheLoginGoodsAndTodaysCheck()
    {
        GameManager gm = Boot();
        Account me = LogIn();
        // login_combo is set on the server before the board opens, so the board takes day 2 as
        // today.
        World.Server.State.SetValue(me, "login_combo", "2");
        Resources.Register("Prefabs/Panel/Attendance Panel", () => AttendancePanel());
        // The request count is taken before the board opens, so only the requests it sends are
        // examined.
        int before = World.Server.ReceivedRequests().Count;

        CatsleModel().check_Attendance();

        Assert.True(World.Run(() => AttendanceObject.instance != null));
        AttendanceObject board = AttendanceObject.instance;
        // login_combo 2: today's check moves onto day 2.
        Vector3 day2 = board.m_panel.transform.Find("Sprite day2").position;
        // Run waits both for the check to show and for it to reach day 2's world position, x = 200
        // as laid out in AttendancePanel.
        Assert.True(World.Run(() => board.m_check.activeSelf && board.m_check.transform.position == day2));
        List<string> sent = RequestsSince(before);
        // The board fetches the login_goods table with a pv frame and the login_combo value with a
        // ge frame.
        Assert.Contains(sent, r => r.StartsWith("pv|") && r.EndsWith("|login_goods"));
        Assert.Contains(sent, r => r.StartsWith("ge|") && r.EndsWith("|login_combo"));
        Transform day0 = board.m_panel.transform.Find("Sprite day0");
        Assert.Equal("x500", day0.Find("Label count").GetComponent<UILabel>().text);
        // Day 1 gives a single item: no count shown.
        Assert.False(board.m_panel.transform.Find("Sprite day1/Label count").GetComponent<UILabel>().enabled);
        // Opening the board stores the account's uid under attendanceID.
        Assert.Equal(me.Uid, PlayerPrefs.GetString("attendanceID"));
        // ATTENDANCE ends up on top of the current scene's submenu stack.
        Assert.Equal(ENUM_GROUP.SUBMENU.ATTENDANCE, gm.SceneStack.Peek().queuePanel.Peek());
    }

    [Fact]
    public void AttendanceShowsOnceADayAndAgainTheNextDay()
    {
        Boot();
        LogIn();
        Resources.Register("Prefabs/Panel/Attendance Panel", () => AttendancePanel());
        Catsle_Model model = CatsleModel();

        model.check_Attendance();
        Assert.True(World.Run(() => AttendanceObject.instance != null));
        World.Settle();
        // The board is closed through its own close handler after the opening settles.
        AttendanceObject.instance.onClocked_Closed();
        World.Settle();

        // A second check on the same day finds today's date saved, so no board opens and the
        // instance stays null.
        model.check_Attendance();
        World.Settle();
        Assert.Null(AttendanceObject.instance);

        // The saved day is yesterday: the board shows again.
        PlayerPrefs.SetString("attendance", DateTime.Now.AddDays(-1).ToShortDateString());
        model.check_Attendance();
        Assert.True(World.Run(() => AttendanceObject.instance != null));
        // Showing the board rewrites the saved date to today.
        Assert.Equal(DateTime.Now.ToShortDateString(), PlayerPrefs.GetString("attendance"));
    }

    [Fact]
    public void TheOptionsAttendanceButtonShowsTheBoardAgainTheSameDay()
    {
        GameManager gm = Boot();
        Account me = LogIn();
        Resources.Register("Prefabs/Panel/Attendance Panel", () => AttendancePanel());
        Option option = OpenOption(gm);
        // Today's board was already shown.
        PlayerPrefs.SetString("attendanceID", me.Uid);
        PlayerPrefs.SetString("attendance", DateTime.Now.ToShortDateString());
        // Unlike the daily-check tests, the lobby model here is built with Catsle_Control.
        CatsleModel(withControl: true);

        // Wired by the prefab (Inspector) to the attendance button.
        option.UI.OnClickAttendance();

        // The board opens even though today's date and this uid are already saved, unlike the
        // daily check in the test above.
        Assert.True(World.Run(() => AttendanceObject.instance != null));
        Assert.True(World.Run(() => gm.SceneStack.Peek().queuePanel.Peek() == ENUM_GROUP.SUBMENU.ATTENDANCE));
    }

    // ---- coupon ----

    [Fact]
    public void ACouponWorksOnceAndIsThenRefusedAsUsed()
    {
        // Text ids 401, 402 and 215 are put in the common text table so popups can be compared by
        // their words; WithTexts puts the old table back even if an assert fails.
        WithTexts(new Dictionary<int, string> { { 401, "coupon ok" }, { 402, "coupon used" }, { 215, "coupon fake" } }, () =>
        {
            GameManager gm = Boot();
            Account me = LogIn();
            string code = World.NewId("CP");
            // A fresh coupon code on the server whose Data, 13:1000, must reach the mail
            // unchanged.
            World.Server.State.Coupons[code] = new Coupon { Code = code, Title = "gift", Data = "13:1000" };
            Resources.Register("Prefabs/Panel/Coupon Panel", () => CouponPanel());

            // Catsle_UI.onClicked_Cupon is invoked by name, as its button would call it.
            new EventDelegate(CatsleUI(), "onClicked_Cupon").Execute();
            Assert.True(World.Run(() => CouponObject.instance != null));
            World.Settle();
            CouponObject coupon = CouponObject.instance;
            Assert.Equal(ENUM_GROUP.SUBMENU.COUPON, gm.SceneStack.Peek().queuePanel.Peek());
            // The code is typed into the panel's input before Use is pressed.
            coupon.gui.inputCoupon.value = code;

            coupon.Click_UseCoupon(coupon.gui.inputCoupon.gameObject);
            Assert.True(World.Run(() => PopupText() == "coupon ok"));
            // On success the server lists the user in UsedBy and sends a mail titled with an i:
            // prefix before the coupon title.
            Assert.Contains(me.Uid, World.Server.State.Coupons[code].UsedBy);
            Assert.Contains(World.Server.State.MailsOf(me.Uid), m => m.Title == "i:gift" && m.Data == "13:1000");

            // The same code again: the server refuses it as used, and the mailbox still holds
            // exactly one gift mail.
            coupon.Click_UseCoupon(coupon.gui.inputCoupon.gameObject);
            Assert.True(World.Run(() => PopupText() == "coupon used"));
            Assert.Single(World.Server.State.MailsOf(me.Uid), m => m.Title == "i:gift");
        });
    }

    // ---- option ----

    [Fact]
    public void OptionValuesAreSavedOnCloseAndSurviveARestart()
    {
        GameManager gm = Boot();
        LogIn();
        Option option = OpenOption(gm);
        Transform ui = option.UI.transform;
        // A new player's BGM slider starts at 0.4.
        Assert.Equal(0.4f, ui.FindChild("Slider Group/BGM").GetComponent<UISlider>().value);

        ui.FindChild("Slider Group/BGM").GetComponent<UISlider>().value = 0.7f;
        // Moving the slider changes the music volume at once, before any save.
        Assert.Equal(0.7f, gm.soundManager.BGMAudio.volume);
        ui.FindChild("Slider Group/Voice").GetComponent<UISlider>().value = 0.5f;
        ui.FindChild("Toggle Group/Push").GetComponent<UIToggle>().Set(false);
        // Switching Push off disables notifications immediately.
        Assert.False(UTNotifications.Manager.Instance.NotificationsEnabled());
        // Closing the panel writes the option file, whose text must then contain 0.7.
        OptionButton("closed Button").OnClick();
        Assert.True(World.Run(() => Option.instance == null));
        Assert.Contains("0.7", DocumentsFile(AManager.OPTION_PATH));

        // The restart: the same data folder, a new engine and a new boot.
        string dir = Application.persistentDataPath;
        // The engine is reset but persistentDataPath is put back, so the new boot reads the same
        // saved files; PlayerPrefs is reloaded from disk.
        EngineLoop.Reset();
        EngineLoop.FrameSleepMs = 1;
        Resources.ClearRegistry();
        Application.persistentDataPath = dir;
        PlayerPrefs.Reload();
        // Notifications are forced back on, so any later false must come from the saved option
        // file.
        UTNotifications.Manager.Instance.SetNotificationsEnabled(true);
        // A fresh boot to TITLE, which loads the saved options into Userinfo.optionData.
        Player.Boot.Build();
        Assert.True(World.Run(() => Application.loadedLevelName == "TITLE"));

        OptionData saved = GameManager.Instance.Userinfo.optionData;
        Assert.Equal(0.7f, saved.bgmValue);
        Assert.Equal(0.5f, saved.voiceValue);
        Assert.False(saved.pushOnOff);
        // Loading the saved options turns notifications off again.
        Assert.False(UTNotifications.Manager.Instance.NotificationsEnabled());
    }

    [Fact]
    public void OptionNameChangeSetsTheHeroNameOnTheServer()
    {
        GameManager gm = Boot();
        Account me = LogIn();
        Option option = OpenOption(gm);

        OptionButton("NameChange Button").OnClick();
        // The name button shows the swap-name panel.
        Assert.True(option.swapName.gameObject.activeSelf);
        Transform panel = option.swapName.transform;
        panel.FindChild("Input").GetComponent<UIInput>().value = "Mira";
        // Send goes through the server; Run waits for the game's Charactername, and then the
        // server's hero_name and the option label are checked.
        panel.FindChild("Send Button").GetComponent<UIButton>().OnClick();

        Assert.True(World.Run(() => gm.Userinfo.basic.Charactername == "Mira"));
        Assert.Equal("Mira", me.Get("hero_name"));
        Assert.Equal("Mira", option.UI.gui.nameValue.text);
    }

    [Fact]
    public void OptionCreditRollsAndThePolicyOpensForReadingOnly()
    {
        GameManager gm = Boot();
        LogIn();
        Resources.Register("Prefabs/Panel/Credit Panel", () => CreditPanel());
        Resources.Register("Prefabs/Panel/Policy Panel", () => PolicyPanel());
        OpenOption(gm);
        // The stack is held by reference and read again after each click to see pushes and pops.
        Stack<ENUM_GROUP.SUBMENU> submenus = gm.SceneStack.Peek().queuePanel;

        OptionButton("Credit Button").OnClick();
        Assert.True(World.Run(() => Credit_Control.instance != null && submenus.Peek() == ENUM_GROUP.SUBMENU.CREDIT));
        Transform message = Credit_Control.instance.message;
        // The credit message climbing above y = -600 shows the roll is running.
        Assert.True(World.Run(() => message.localPosition.y > -600f));
        Credit_Control.instance.transform.FindChild("UI").GetComponent<UIButton>().OnClick();
        Assert.True(World.Run(() => Credit_Control.instance == null));
        // Closing the credits pops CREDIT and leaves OPTION on top.
        Assert.Equal(ENUM_GROUP.SUBMENU.OPTION, submenus.Peek());

        OptionButton("Policy Button").OnClick();
        Assert.True(World.Run(() => Policy_Manager.instance != null && submenus.Peek() == ENUM_GROUP.SUBMENU.POLIYING));
        Policy_Manager policy = Policy_Manager.instance;
        // Opened from options, openType is OPTION: the agree toggle is hidden and only OK is
        // shown.
        Assert.Equal(Policy_Manager.OpenType.OPTION, policy.openType);
        Assert.False(policy.transform.FindChild("UI/Buttons/Toggle 1").gameObject.activeSelf);
        Transform ok = policy.transform.FindChild("UI/Buttons/ok Button");
        Assert.True(ok.gameObject.activeSelf);
        ok.GetComponent<UIButton>().OnClick();
        Assert.True(World.Run(() => Policy_Manager.instance == null));
        Assert.Equal(ENUM_GROUP.SUBMENU.OPTION, submenus.Peek());
    }

    [Fact]
    public void OptionLinksOpenTheCommunityPagesAndThePlatformSignInIsRefused()
    {
        GameManager gm = Boot();
        LogIn();
        // The login type is set to NONE so the test can check it is unchanged after the refused
        // sign-in.
        gm.Userinfo.basic.logintype = ENUM_GROUP.Login_Type.NONE;
        Option option = OpenOption(gm);
        // Cleared under its lock, so only the two links pressed below are compared.
        lock (Application.OpenedURLs) Application.OpenedURLs.Clear();

        OptionButton("Request Button").OnClick();
        OptionButton("Help Button").OnClick();
        // Request and then Help each open one community page, in that order.
        Assert.Equal(new[] { "http://community.example/9", "http://community.example/53" }, Application.OpenedURLs);

        int before = World.Server.ReceivedRequests().Count;
        OptionButton("Login Button").OnClick();
        // Confirms the sign-in popup.
        PopupYes();
        World.Settle();
        // The engine's sign-in refuses: no link request, the login type stays.
        Assert.DoesNotContain(RequestsSince(before), r => r.StartsWith("li|"));
        Assert.Equal(ENUM_GROUP.Login_Type.NONE, gm.Userinfo.basic.logintype);
    }

    [Fact]
    public void WithdrawalDeletesTheAccountClearsSavedDataAndQuits()
    {
        GameManager gm = Boot();
        Account me = LogIn();
        // attendanceID is saved so the test can see withdrawal remove it.
        PlayerPrefs.SetString("attendanceID", me.Uid);
        OpenOption(gm);

        OptionButton("withdrawal").OnClick();
        PopupYes();
        // Run waits for the server to mark the account deleted and for the key to be gone.
        Assert.True(World.Run(() => me.Deleted && !PlayerPrefs.HasKey("attendanceID")));
        // A second popup follows; the quit is only requested after its Yes is pressed.
        Assert.True(World.Run(() => PopupManager.instance.popup != null));
        Assert.False(EngineLoop.QuitRequested);
        PopupYes();
        Assert.True(EngineLoop.QuitRequested);
    }

    // ---- achievements ----

    [Fact]
    public void TheAchievementsButtonShowsThePlatformAchievements()
    {
        Boot();
        // The count of achievement screens shown so far, so exactly one more can be expected.
        int before = Social.AchievementsUIShown;
        // eventButton is never assigned in code: the scene wires it to onClicked_Event.
        new EventDelegate(CatsleUI(), "onClicked_Event").Execute();
        Assert.Equal(before + 1, Social.AchievementsUIShown);
    }

    // ---- extra-character unlock ----

    [Fact]
    public void TheUnlockSavesTheNewCharactersCinemaAndMission()
    {
        GameManager gm = Boot();
        Account me = LogIn();
        // An account from before the extra character: no cinema level or missions for her yet.
        gm.Userinfo.cinemalevel.create_Cinmea();
        gm.Userinfo.cinemalevel.Level.Remove(ENUM_GROUP.TargetsName.Ban);
        gm.Userinfo.mission.create_CheckList();
        gm.Userinfo.mission.CheckList.Remove(ENUM_GROUP.TargetsName.Ban);

        // Added at boot and called by no code: reached as the editor would.
        gm.GetComponent<kail_open>().Open_Kail();

        // Run waits for the mission value to be written on the server.
        Assert.True(World.Run(() => me.Get("mission") != string.Empty));
        JObject cinema = JObject.Parse(me.Get("cinema"));
        // Ban's cinema record starts at playChap 1.
        Assert.Equal(1, (int)cinema["Level"]["Ban"]["playChap"]);
        // The server's cinema JSON must equal the game's serialized cinemalevel; carriage returns
        // are stripped so line-ending differences do not matter.
        Assert.Equal(me.Get("cinema").Replace("\r", ""), AManager.JsonSerialize(gm.Userinfo.cinemalevel).Replace("\r", ""));
        Assert.NotNull(JObject.Parse(me.Get("mission"))["CheckList"]["Ban"]);
        // The unlock also saves locally: the cinema file mentions Ban and the mission file exists.
        Assert.Contains("Ban", DocumentsFile(AManager.CINEMALEVEL_PATH));
        Assert.NotNull(DocumentsFile(AManager.MISSION_PATH));
    }
}
