/*
 * Runs the date sub-menu, which offers two minigames. Start fills the labels from common text ids.
 * Open slides the menu in and runs the base UI's Camera_Collider coroutine with 0.6 seconds. Close
 * slides it out, waits 0.15 seconds and calls Release. Each minigame button pops the story menu,
 * creates its panel prefab next to this menu's parent, and pushes that minigame onto the top
 * scene's submenu stack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Date_MenuTest : SubPanel
{
    /// <summary>
    /// Set in Awake and cleared in Release.
    /// </summary>
    public static Date_MenuTest instance;

    public NguiAnim dateAnim;
    public NguiAnim[] BtnAnims;

    [System.Serializable]
    public class NGUILink
    {
        public UILabel title;
        public UILabel ment;
        public UILabel buttonGuard;
        public UILabel buttonFlower;
    }

    public NGUILink gui;
    
    void Awake()
    {
        instance = this;
    }

	void Start () {
        Debug.logger.Log(JalratoDebug.START, name + "/Date_MenuTest");
        SetLabel();
	}

    void SetLabel()
    {
        gui.title.text = AManager.instance.get_CommonText(9);
        gui.ment.text = AManager.instance.get_CommonText(297);
        gui.buttonGuard.text = AManager.instance.get_CommonText(295);
        gui.buttonFlower.text = AManager.instance.get_CommonText(296); 
    }

    public override void Open()
    {
        dateAnim.MoveIn();
        StartCoroutine((AManager.GetManager().baseUI as GamePlay_Base).Camera_Collider(0.6f));
    }

    /// <summary>
    /// Slides in every button animation in BtnAnims.
    /// </summary>
    void DelayBtn()
    {
        for (int i = 0; i < BtnAnims.Length; ++i)
        {
            BtnAnims[i].MoveIn();
        }
    }

    /// <summary>
    /// The 0.15 second wait gives the slide-out animation time to run before Release destroys the
    /// object.
    /// </summary>
    public override IEnumerator Close()
    {
        dateAnim.MoveOut();
        yield return new WaitForSeconds(0.15f);
        Release();
	}

    /// <summary>
    /// The guard minigame panel and the flower minigame panel are built with the same steps and
    /// differ only in the prefab and the submenu id.
    /// </summary>
    public void onClick_ManGuard()
    {
        if (StoryMenu.instance != null) StoryMenu.instance.Pop();
        GameObject time = Resources.Load("Prefabs/Panel/MiniGame-1 Panel") as GameObject;
        time = Instantiate(time, time.transform.position, time.transform.rotation) as GameObject;
        // The panel is parented to this menu's grandparent, so it lives beside the menu rather
        // than inside it.
        time.transform.parent = transform.parent.parent;
        time.transform.localScale = Vector3.one;
        // "(Clone)" is removed so that the panel's name matches its prefab name.
        time.name = time.name.Replace("(Clone)", string.Empty);
        time.transform.localPosition = VVector3.GetVector3(0, 0, -100);
        Resources.UnloadUnusedAssets();
        // The minigame is recorded on the submenu stack of the scene on top of SceneStack.
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.MINIGAME_GUARD);

    }

    public void onClick_FlowerCatsh()
    {
        if (StoryMenu.instance != null) StoryMenu.instance.Pop();
        GameObject time = Resources.Load("Prefabs/Panel/MiniGame-2 Panel") as GameObject;
        time = Instantiate(time, time.transform.position, time.transform.rotation) as GameObject;
        time.transform.parent = transform.parent.parent;
        time.transform.localScale = Vector3.one;
        time.name = time.name.Replace("(Clone)", string.Empty);
        time.transform.localPosition = VVector3.GetVector3(0, 0, -100);
        Resources.UnloadUnusedAssets();
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.MINIGAME_FLOWER);
    }
    public void onClick_DateMenuClosed()
    {
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    /// <summary>
    /// Clears the static instance and the animation references, then destroys this component and
    /// its GameObject.
    /// </summary>
    public override void Release()
    {
        instance = null;
        dateAnim = null;
        for (int i = 0; i < BtnAnims.Length; ++i)
        {
            BtnAnims[i] = null;
        }
        BtnAnims = null;

        Destroy(this);
        Destroy(gameObject);
    }
}
