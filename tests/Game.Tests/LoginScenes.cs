/*
 * Builds the minimal TITLE scene and the guest-login panel prefabs that login tests boot into and
 * load. BootToTitle passes World.Boot a callback that is called with each scene name and builds
 * objects only for TITLE. It then registers a factory for each panel path with Resources, so a
 * later load of that path gets a newly built prefab. Each factory creates a prefab-marked root,
 * adds named children and components, wires the NGUILink fields by hand, and finishes with Done,
 * which lets Player.Boot.Fill fill the other blank inspector fields. Find is the lookup tests use
 * on a loaded panel and fails loudly when a path is missing.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// What the login jobs look up: the TITLE scene with its nickname panel and full-screen ad
/// manager, and the panel prefabs the title opens. Only the objects the classes find by name, and
/// the inspector links between them that the prefabs would hold.
/// </summary>
public static class LoginScenes
{
    /// <summary>
    /// Boots into the title and waits until the Start button is shown. The language is the boot
    /// scene's inspector value of GameManager.selectLang (the boot builder leaves it unset).
    /// </summary>
    public static Title BootToTitle(SystemLanguage lang = SystemLanguage.Korean)
    {
        // The callback ignores every scene except TITLE, and it sets the language before
        // TitleScene builds and activates the objects. The title therefore starts with the
        // language the caller asked for, Korean by default.
        GameManager gm = World.Boot(name =>
        {
            if (name != "TITLE") return;
            GameManager.Instance.selectLang = lang;
            TitleScene();
        });
        // Each registered lambda calls its builder again, so every invocation returns a fresh
        // prefab rather than a shared instance.
        RegisterPanels();
        // World.Run polls the condition. The checks are chained so that each null test guards the
        // next member access: Title exists, then startButton is set, then it is active.
        Assert.True(World.Run(() => gm.GetComponent<Title>() != null
            && gm.GetComponent<Title>().startButton != null
            && gm.GetComponent<Title>().startButton.gameObject.activeSelf), "the title did not show Start");
        // Lets the frames still pending after Start appears finish before the test takes the
        // Title.
        World.Settle();
        return gm.GetComponent<Title>();
    }

    /// <summary>The TITLE scene: what Title.Awake/SetStartButton, UserNick and FullScreenAd_Manager look up.</summary>
    public static GameObject TitleScene()
    {
        // Paths containing '/' describe nested children, so the buttons below sit under the panel
        // objects named before them.
        GameObject root = World.UIRoot();
        World.Add<UITexture>(root, "background");
        World.Add<Camera>(root, "Camera");
        World.Add<UIButton>(root, "Start Button");
        // The JoinSelect Panel object gets both a UIPanel and an NguiAnim.
        World.Add<UIPanel>(root, "JoinSelect Panel");
        World.Add<NguiAnim>(root, "JoinSelect Panel");
        World.Add<UIButton>(root, "JoinSelect Panel/Guest Button");

        // UserNick's links (thisAnim, the two inputs, gui) are assigned by hand below, as the
        // inspector would hold them.
        UserNick nick = World.Add<UserNick>(root, "Nickname Panel");
        World.Add<UIButton>(root, "Nickname Panel/Input Panel/UserName Input/Check Button");
        World.Add<UIButton>(root, "Nickname Panel/Input Panel/CharacterName Input/Check Button");
        World.Add<UILabel>(root, "Nickname Panel/ReConfirm/Label_Nick");
        World.Add<UILabel>(root, "Nickname Panel/ReConfirm/Label_Reconfirm");
        World.Add<UIButton>(root, "Nickname Panel/ReConfirm/ok Button");
        World.Add<UIButton>(root, "Nickname Panel/ReConfirm/cancel Button");
        nick.thisAnim = World.Add<NguiAnim>(root, "Nickname Panel");
        nick.UserNickNameInput = World.Add<UIInput>(root, "Nickname Panel/Input Panel/UserName Input/Input");
        nick.CharacterNameInput = World.Add<UIInput>(root, "Nickname Panel/Input Panel/CharacterName Input/Name");
        // gui.inputNick reuses the UserName UIInput. gui.inputName is a separate UIInput named
        // "Input", not the "Name" one held in CharacterNameInput, although both sit under
        // CharacterName Input.
        nick.gui = new UserNick.NGUILink();
        nick.gui.inputNick = nick.UserNickNameInput;
        nick.gui.inputName = World.Add<UIInput>(root, "Nickname Panel/Input Panel/CharacterName Input/Input");

        // The ad manager's Model and UI children are created before FullScreenAd_Manager is added
        // to their parent.
        World.Add<FullScreenAd_Model>(root, "FullScreenAd/Model");
        World.Add<Transform>(root, "FullScreenAd/UI");
        World.Add<FullScreenAd_Manager>(root, "FullScreenAd");
        // Activation comes last, after every link above is set, and the activated root is
        // returned.
        return World.Activate(root);
    }

    public static void RegisterPanels()
    {
        Resources.Register("Prefabs/Guest Login Panel", () => GuestLoginPanel());
        Resources.Register("Prefabs/Panel/Policy Panel", () => PolicyPanel());
        Resources.Register("Prefabs/Guest Create Panel", () => GuestCreatePanel());
        Resources.Register("Prefabs/Guest PW Change Panel", () => GuestPWChangePanel());
    }

    static GameObject Prefab(string name)
    {
        return EngineLoop.MarkAsPrefab(new GameObject(name));
    }

    /// <summary>Blank inspector fields filled, as the prefab would hold them.</summary>
    static GameObject Done(GameObject prefab)
    {
        // Passing true includes components on inactive children, so every MonoBehaviour in the
        // prefab gets Fill. Links set by hand before Done are already non-blank.
        foreach (MonoBehaviour mb in prefab.GetComponentsInChildren<MonoBehaviour>(true))
        {
            Player.Boot.Fill(mb);
        }
        return prefab;
    }

    static UnityEngine.Object GuestLoginPanel()
    {
        GameObject p = Prefab("Guest Login Panel");
        World.Child(p, "Model");
        GameObject ui = World.Child(p, "UI");
        ui.AddComponent<NguiAnim>();
        // Four buttons are created, each under UI/buttons.
        foreach (string b in new[] { "login", "create", "pwchange", "closed" })
        {
            World.Add<UIButton>(ui, "buttons/" + b);
        }
        // The manager goes on the prefab root, while its input and toggle links point into the UI
        // child.
        GuestJoin_Manager m = p.AddComponent<GuestJoin_Manager>();
        m.gui = new GuestJoin_Manager.NGUILink();
        m.gui.inputID = World.Add<UIInput>(ui, "inputs/id");
        m.gui.inputPW = World.Add<UIInput>(ui, "inputs/password");
        m.gui.toggleSave = World.Add<UIToggle>(ui, "toggle save");
        return Done(p);
    }

    static UnityEngine.Object PolicyPanel()
    {
        GameObject p = Prefab("Policy Panel");
        World.Add<NguiAnim>(p, "UI");
        World.Add<UIButton>(p, "UI/Buttons/ok Button");
        World.Add<NguiAnim>(p, "UI/Buttons/ok Button");
        World.Add<UIToggle>(p, "UI/Buttons/Toggle 1");
        World.Add<UIToggle>(p, "UI/Buttons/Toggle 2");
        p.AddComponent<Policy_Manager>();
        return Done(p);
    }

    static UnityEngine.Object GuestCreatePanel()
    {
        GameObject p = Prefab("Guest Create Panel");
        World.Child(p, "Model");
        GameObject ui = World.Child(p, "UI");
        ui.AddComponent<NguiAnim>();
        GuestCreate_Manager m = p.AddComponent<GuestCreate_Manager>();
        m.gui = new GuestCreate_Manager.NGUILink();
        m.gui.inputID = World.Add<UIInput>(ui, "Inputs/id/id");
        World.Add<BoxCollider>(ui, "Inputs/id/id");
        m.gui.inputPW = World.Add<UIInput>(ui, "Inputs/1st pw/1st password");
        m.gui.inputPWCheck = World.Add<UIInput>(ui, "Inputs/2st pw/2st password");
        m.gui.inputAnswer = World.Add<UIInput>(ui, "Inputs/answer/answer");
        // The popup list gets two items, so picking a question has entries to choose from.
        m.gui.popQeustion = World.Add<UIPopupList>(ui, "Inputs/quest list/Quest List");
        m.gui.popQeustion.items.Add("question 1");
        m.gui.popQeustion.items.Add("question 2");
        // "ok/ok" nests an ok button inside an ok object.
        foreach (string b in new[] { "closed", "check", "ok/ok" })
        {
            World.Add<UIButton>(ui, "buttons/" + b);
        }
        return Done(p);
    }

    static UnityEngine.Object GuestPWChangePanel()
    {
        GameObject p = Prefab("Guest PW Change Panel");
        World.Child(p, "Model");
        GameObject ui = World.Child(p, "UI");
        ui.AddComponent<NguiAnim>();
        foreach (string b in new[] { "closed", "id find", "answer", "change" })
        {
            World.Add<UIButton>(ui, "buttons/" + b);
        }
        // Here the view component lives on the UI child and GuestPWCh_Manager on the root. The
        // manager is added only after the view's links are set.
        GuestPWCh_UI view = ui.AddComponent<GuestPWCh_UI>();
        view.gui = new GuestPWCh_UI.NGUILink();
        view.gui.inputID = World.Add<UIInput>(ui, "inputs/id");
        view.gui.inputAnswer = World.Add<UIInput>(ui, "inputs/answer");
        // The colliders share the objects that hold the id and answer inputs.
        World.Add<BoxCollider>(ui, "inputs/id");
        World.Add<BoxCollider>(ui, "inputs/answer");
        view.gui.inputPW = World.Add<UIInput>(ui, "inputs/1st password");
        view.gui.inputPWCheck = World.Add<UIInput>(ui, "inputs/2st password");
        p.AddComponent<GuestPWCh_Manager>();
        return Done(p);
    }

    /// <summary>The panel's child at the path with the component.</summary>
    public static T Find<T>(Component panel, string path) where T : Component
    {
        // The path is relative to the panel. If the child is missing, the assert names the path.
        // If the child exists but lacks T, GetComponent returns null.
        Transform t = panel.transform.FindChild(path);
        Assert.True(t != null, "no " + path);
        return t.GetComponent<T>();
    }
}
