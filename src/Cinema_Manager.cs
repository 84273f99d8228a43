/*
 * Drives the UI laid over a PlayManager during story playback. It covers menu animations,
 * auto-play and speed-boost toggles, a dialogue review panel, a hide-menu mode, cut images, voice
 * replay and a hint item. Opening a side panel pushes a SUBMENU entry, sets isSideWork and hides
 * the menu. Its close handler pops the entry, restores the menu and restarts PlayManager's
 * AutoPlay coroutine if auto mode is on. Using the hint item spends one item and sends the item
 * list to the server; the VALUE_SET reply shows a hint on the choice bar with the highest lovly.
 */
using UnityEngine;
using System.Collections;
using ENUM_GROUP;
using System.Collections.Generic;







public class Cinema_Manager : MonoBehaviour_Event
{
    public delegate void DelegateReVoice(int _id, string voicepath);
    /// <summary>
    /// Bound lazily to playManager.MODEL.setVoice by Clicked_ReVoice on first use.
    /// </summary>
    public Cinema_Manager.DelegateReVoice ReVoice;
    private delegate void delegatecallback();
    private Cinema_Manager.delegatecallback CallBack;

    public List<TextReviewInfo> TextReviewList = new List<TextReviewInfo>();

    private PlayManager playmanager;
    public PlayManager playManager
    {
        get
        {
            return playmanager;
        }

        set
        {
            playmanager = value;
        }
    }

    public enum AutoMode
    {
        Off,
        On,
     
    };
    public AutoMode autoMode;
    public bool isSideWork = false;

    public int voiceId=0;
    public string voiceKey;

    public GameObject hideobject;

    public CListViewTextList TextReviewGrid;

    public NguiAnim TextRevieAnim;

    public NguiAnim[] AllAnims;

    public NguiAnim MenuBtnAnims;


    public UICamera thisCamera;

    public NguiAnim nameFrameAnim;
    public NguiAnim nameAnim;

    public Transform penRoot;    
    public NguiAnim penAnim;   
    public UILabel penLabel;

    public NguiAnim reVoiceAnim;
    public UILabel dialogLabel;

    public UILabel chapterLabel;

    public UISprite autoBtnSprite;

    private Transform outButton;


    private static Cinema_Manager s_instance = null;



    /// <summary>
    /// Set in Awake and cleared in Release; it stays null until a Cinema_Manager wakes, and
    /// Field.CustomInit depends on it.
    /// </summary>
    public static Cinema_Manager instance { get { return s_instance; } }

    public NguiAnim minusPenLabel;


    /// <summary>
    /// Holds the two cut views in a fixed order; both cut coroutines use only index 0.
    /// </summary>
    private List<AF_SPRITE_ANI> cutAnimations;

    //인게임 힌트 아이템용
    private UIButton hintItemBtn;

    public GameObject btnSpeedBoost;

    public GameObject wallObj;

    void Awake()
    {
        // If another Cinema_Manager wakes later, its Awake replaces this reference.
        s_instance = this;

        hideobject.SetActive(false);

        autoBtnSprite = transform.FindChild("Out Button/auto/sprite").GetComponent<UISprite>();
        autoBtnSprite.spriteName = "autoplay_icon";
        autoBtnSprite.MakePixelPerfect();

        cutAnimations = new List<AF_SPRITE_ANI>(2);
        cutAnimations.Add(transform.FindChild("Cut Panel/Cut View 1").GetComponent<AF_SPRITE_ANI>());
        cutAnimations.Add(transform.FindChild("Cut Panel/Cut View 2").GetComponent<AF_SPRITE_ANI>());


        outButton = transform.FindChild("Out Button").transform;

        hintItemBtn = transform.FindChild("Candy Panel/Candy Item").GetComponent<UIButton>();
        hintItemBtn.onClick.Add(new EventDelegate(onClicked_HintItem));
        set_HintItem(false);

        

        // Must come after the autoBtnSprite lookup, because SetAutoButton reaches the collider in
        // that sprite's parent.
        SetAutoButton(true);

        wallObj.SetActive(false);

        btnSpeedBoost.SetActive(false);
    }

    void Start()
    {
        //펜을 루트화 시킨다. 여기서는 이펙트 fadein 되지 않아 사라지지 않아도 됨 , 하지만 킬시 같이 리소스 제거해야함. 사이드메뉴에서 다시 만들어지기때문.
        penRoot = transform.FindChild("Ticket Root").transform;
        // After reparenting, destroying this GameObject no longer removes the pen, so Release
        // destroys penRoot itself.
        penRoot.parent = AManager.GetManager().transform.FindChild("Root").transform;
        penRoot.localPosition = VVector3.GetVector3(-377f, 309f, -51f);
        penAnim = penRoot.FindChild("Ticket").GetComponent<NguiAnim>();
        penLabel = penRoot.FindChild("Ticket/Label").GetComponent<UILabel>();
        penLabel.text = AManager.instance.basic.Pen.ToString();
        minusPenLabel = penRoot.FindChild("Ticket/root/minus Label").GetComponent<NguiAnim>();


        set_ChaterTile(AManager.GetManager().chapterid, AManager.GetManager().sceneid);
    }


    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string temp = string.Empty;
        switch (_msg_type)
        {
            //아템 셋팅
            case MSG_TYPE.VALUE_SET:



                temp = (_msg as MSG_paser).NextTocken();

                // Handles the reply to onClicked_HintItem, which registered this component with
                // Net_ST and sent the item list.
                hintItemUse();

                break;

            case MSG_TYPE.ARRAY_VALUE_SET:
                temp = (_msg as MSG_paser).NextTocken();

                // CallBack runs only when assigned; otherwise the message is consumed with no
                // further effect.
                if (CallBack != null)
                {
                    CallBack.Invoke();
                }
                break;

            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }


    }

    public void set_ChaterTile(int chapter, int scene)
    {
        // Chapter 0 uses a single common text; otherwise chapter 2, scene 3 gives "2" + text 434 +
        // " 3" + text 435.
        if (chapter == 0)
        {
            //일상.
            chapterLabel.text = AManager.instance.get_CommonText(362);
        }
        else
        {
            string chapText = AManager.instance.get_CommonText(434);
            string sceneText = AManager.instance.get_CommonText(435);

            chapterLabel.text = chapter + chapText + " " + scene + sceneText;
        }
    }

    public void minusPen(int penCost = 1)
    {
        // The default cost of 1 displays "-1"; the label animates in and is immediately sent back
        // out.
        minusPenLabel.GetComponent<UILabel>().text = (-penCost).ToString();
        minusPenLabel.MoveIn();
        minusPenLabel.MoveOut();
    }

    void hintItemUse()
    {
        int index = 0;

        if (PlayManager.instance.ifBarList != null)
        {
            // The scan starts at 1 and switches only on a strictly larger lovly, so ties keep the
            // earlier bar: lovly values 3, 5, 5 select index 1.
            for (int i = 1; i < PlayManager.instance.ifBarList.Count; i++)
            {
                if (PlayManager.instance.ifBarList[index].lovly < PlayManager.instance.ifBarList[i].lovly)
                {
                    index = i;
                }
            }
        }

        NguiAnim minusLabel = hintItemBtn.transform.FindChild("Label/minus").GetComponent<NguiAnim>();
        minusLabel.MoveIn();
        minusLabel.MoveOut();

        // Floats the minus label 50 units upward over one second.
        TweenPosition.Begin(minusLabel.gameObject, 1.0f, VVector3.GetVector3(minusLabel.transform.localPosition.x, minusLabel.transform.localPosition.y + 50.0f, 0.0f));

        UILabel hintItemCount = hintItemBtn.transform.FindChild("Label").GetComponent<UILabel>();
        // Slot 3 of the normal items is the hint item, the same slot that onClicked_HintItem
        // spends.
        ItemSlotInfo itemInfo = AManager.instance.normalitem.GetNormalItems[3];
        hintItemCount.text = itemInfo.Count.ToString();


        // This line runs even when the null check above skipped the scan, so ifBarList must be
        // non-null and non-empty here.
        PlayManager.instance.ifBarList[index].hint_View();
    }





    IEnumerator cameraColliderDelay(float delay = 0.6f)
    {
        // Disabling the NGUI UICamera stops it from handling touches for the delay, which is 0.6
        // seconds by default.
        thisCamera.enabled = false;
        yield return new WaitForSeconds(delay);
        thisCamera.enabled = true;
    }

    public void MenuState(bool state)
    {
        // Only animations not already in the target state are moved, so repeated calls do not
        // replay them; the out button is shown or hidden through its scale.
        if (state)
        {
            for (int i = 0; i < AllAnims.Length; i++)
            {
                if(!AllAnims[i].isState)
                    AllAnims[i].MoveIn();
            }
            outButton.localScale = Vector3.one;
        }
        else
        {
            for (int i = 0; i < AllAnims.Length; i++)
            {
                if(AllAnims[i].isState)
                    AllAnims[i].MoveOut();
            }
            outButton.localScale = Vector3.zero;
        }
    }

    public void Clicked_MenuBtn()
    {
        StartCoroutine(cameraColliderDelay());
        // Toggles the menu button between shown and hidden, based on its current state.
        if(MenuBtnAnims.isState)
            MenuBtnAnims.MoveOut();
        else
            MenuBtnAnims.MoveIn();
    }
    public void nameFrameAnimation(bool state)
    {
        if (state)
        {
            // The name and its frame always move together, keyed only on the frame's state.
            if (!nameFrameAnim.isState)
            {
                nameAnim.MoveIn();
                nameFrameAnim.MoveIn();
            }
        }
        else
        {
            if (nameFrameAnim.isState)
            {
                nameAnim.MoveOut();
                nameFrameAnim.MoveOut();
            }
        }
    }

    public void nameFrameAnimation(GameObject obj,bool state)
    {
        if (state)
        {
           obj.SetActive(true);
        }
        else
        {
            obj.SetActive(true);            
        }
    }


    public void Clicked_HideMenu()
    {
        // Ignored while PlayManager is playing; Clicked_SideMenuBack reverses each step done here.
        if (PlayManager.instance.isplaying)
            return;

        AManager.GetManager().SceneStack.Peek().Push(SUBMENU.CINEMA_HIDEOFF);

        isSideWork = true;
        penRoot.gameObject.SetActive(false);
        MenuState(false);
        hideobject.SetActive(true);

        if (MenuBtnAnims.isState.Equals(true))
            MenuBtnAnims.MoveOut();

        StartCoroutine(cameraColliderDelay());
    }

    /// <summary>
    /// Hides the menu like Clicked_HideMenu, but pushes no submenu and leaves the pen and
    /// hideobject untouched.
    /// </summary>
    public void Ending_MenuHide()
    {
        MenuState(false);
        isSideWork = true;

        if (MenuBtnAnims.isState.Equals(true))
            MenuBtnAnims.MoveOut();

        StartCoroutine(cameraColliderDelay());
    }

    


    public void Clicked_AutoBtn()
    {
        // Turning auto mode on calls reTouch so playback resumes at once; turning it off only
        // swaps the icon.
        autoMode = (autoMode==AutoMode.On) ? AutoMode.Off : AutoMode.On;

        if (!autoMode.Equals(AutoMode.On))
            autoBtnSprite.spriteName = "autoplay_icon";
        else
            autoBtnSprite.spriteName = "stop_icon";            

        autoBtnSprite.MakePixelPerfect();      
        Debug.Log("오토모드 : " + autoMode);
        if (autoMode == AutoMode.On)
        {
            playManager.reTouch();
        }
    }

    /// <summary>
    /// Must be started with StartCoroutine. The view is switched off while its sprite and visual id
    /// change, then toggled again after 0.1 seconds with auto update enabled.
    /// </summary>
    public IEnumerator CutImage_In(string path)
    {
        Debug.Log("고고고고고고고");

        cutAnimations[0].gameObject.SetActive(false);
        cutAnimations[0].m_mesh_name = path;
        cutAnimations[0].m_visual_id = 40001;
        cutAnimations[0].SetSprite(path);
        cutAnimations[0].gameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        cutAnimations[0].gameObject.SetActive(true);
        cutAnimations[0].m_isAutoUpdate = true;

        cutAnimations[0].gameObject.SetActive(false);
        cutAnimations[0].gameObject.SetActive(true);
    }

    public IEnumerator CutImage_Out()//뒤집기
    {
        cutAnimations[0].m_visual_id = 40002;

        cutAnimations[0].m_isPause = false;


        
        

        // Waits 2.1 seconds before clearing the mesh name, stopping auto update and hiding the
        // view.
        yield return new WaitForSeconds(2.1f);
        cutAnimations[0].m_mesh_name = string.Empty;        
        cutAnimations[0].m_isAutoUpdate = false;
        cutAnimations[0].gameObject.SetActive(false);
    }

    public void Clicked_TalkText()
    {
        Debug.Log("대사리뷰 :");

        if (PlayManager.instance.isplaying)
            return;

        AManager.GetManager().SceneStack.Peek().Push(SUBMENU.TEXTREVIEW);

        isSideWork = true;

        penRoot.gameObject.SetActive(false);

        TextRevieAnim.gameObject.SetActive(true);
        TextRevieAnim.MoveIn();

        MenuState(false);

        // StopCoroutine with a name stops only a coroutine that was started by name, which matches
        // the StartCoroutine("AutoPlay") calls in the close handlers.
        PlayManager.instance.StopCoroutine("AutoPlay");
        autoBtnSprite.MakePixelPerfect();

        StartCoroutine(cameraColliderDelay());
    }

    public void Clicked_CloseTextReview()
    {
        // Pops only when TEXTREVIEW is present in the current scene's panel queue.
        if (AManager.GetManager().SceneStack.Peek().queuePanel.Contains(SUBMENU.TEXTREVIEW))
        {
            AManager.GetManager().SceneStack.Peek().queuePanel.Pop();
        }

        TextRevieAnim.MoveOut();
        // Invoke calls the method by name after 0.3 seconds, so MoveOut plays before the panel is
        // deactivated.
        Invoke("CloseTextReview", 0.3f);    
        
    }

    void CloseTextReview()
    {
        penRoot.gameObject.SetActive(true);
        MenuState(true);

        // Toggles the menu button animation and restarts the camera input delay.
        Clicked_MenuBtn();
        TextRevieAnim.gameObject.SetActive(false);
        isSideWork = false;
        

        // Cleared here and in Clicked_SideMenuBack whenever a side panel closes.
        AManager.isEscButton = false;

        if (autoMode == AutoMode.On)
            PlayManager.instance.StartCoroutine("AutoPlay");
    }


    public void Clicked_ReVoice()
    {

        Debug.Log("리보이스.");
        if (ReVoice == null)
        {
            ReVoice = new DelegateReVoice(playManager.MODEL.setVoice);
        }

        // Replaying a voice always switches auto mode off.
        autoMode = AutoMode.Off;

        // Plays only when voiceId is positive and voiceKey is not empty; with voiceId 0, nothing
        // is replayed.
        if (voiceId > 0 && voiceKey!=string.Empty) {
            ReVoice(voiceId, voiceKey);
        }

        StartCoroutine(cameraColliderDelay());

    }


    public void onClicked_HintItem()
    {
        Debug.Log("============ 힌트 아이템 사용 ==============");

        AManager.instance.cameraColliderDelay(0.5f);

        // Index 3 is passed by ref to Remove_NormalItem; the whole item list is then serialized
        // and sent as "normal_items".
        if (AManager.instance.normalitem.GetNormalItems[3].Count > 0)
        {

            

            int ifIndex = 3;
            AManager.GetManager().Userinfo.normalitems.Remove_NormalItem(ref ifIndex);

            string normalItemTmp = AManager.GetManager().Userinfo.normalitems.get_ItemSerialize();
            // The collider stays off until set_HintItem(true) enables it again, so the item cannot
            // be spent a second time before the reply.
            hintItemBtn.GetComponent<Collider>().enabled = false;

            Net_ST.I.Register(this);
            Net_ST.I.Call_PrivateValSet("normal_items", normalItemTmp);

        }
    }

    /// <summary>
    /// 이벤트 발생시 대사창에 아이템을 사용할 수 있는 버튼 처리.
    /// </summary>
    public void set_HintItem(bool stat)
    {
        AManager.instance.cameraColliderDelay(1.0f);


        if (stat)
        {
            hintItemBtn.GetComponent<Collider>().enabled = true;
            hintItemBtn.gameObject.SetActive(true);

            UILabel hintItemCount = hintItemBtn.transform.FindChild("Label").GetComponent<UILabel>();

            ItemSlotInfo itemInfo = AManager.instance.normalitem.GetNormalItems[3];

            hintItemCount.text = itemInfo.Count.ToString();
        }
        else
            hintItemBtn.gameObject.SetActive(false);
    }

    public void Clicked_SideMenuBack()
    {
        if (AManager.GetManager().SceneStack.Peek().queuePanel.Contains(SUBMENU.CINEMA_HIDEOFF))
        {
            AManager.GetManager().SceneStack.Peek().queuePanel.Pop();
        }

        penRoot.gameObject.SetActive(true);
        hideobject.SetActive(false);
        MenuState(true);

        AManager.isEscButton = false;

        isSideWork = false;


        if (autoMode == AutoMode.On)
            PlayManager.instance.StartCoroutine("AutoPlay");
    }

    public void SetAutoButton(bool onoff)
    {
        // The auto button's collider sits on a parent of its sprite, not on the sprite itself.
        autoBtnSprite.GetComponentInParent<BoxCollider>().enabled = onoff;

        // The speed-boost collider changes only while that button is active in the hierarchy.
        if (btnSpeedBoost.activeInHierarchy)
        {
            btnSpeedBoost.GetComponent<Collider>().enabled = onoff;
        }
    }

    public void onClicked_QuitBtn()
    {
        AManager.GetManager().soundManager.PlayNoise(false);
        AManager.GetManager().Escape();
    }

    public void Release()
    {
        for (int i = 0; i < AllAnims.Length; i++)
        {
            AllAnims[i] = null;
        }
        AllAnims = null;

        // penRoot was moved under AManager's Root in Start, so it has to be destroyed separately.
        Destroy(penRoot.gameObject);
        penAnim = null;
        penLabel = null;
        penRoot = null;

        MenuBtnAnims = null;

        hideobject = null;
        s_instance = null;

        thisCamera = null;

        nameFrameAnim = null;
        nameAnim = null;

        hintItemBtn = null;

        TextReviewList.Clear();
        TextReviewList = null;
        
        // The review grid's own Release runs before the reference is dropped.
        TextReviewGrid.Release();
        TextReviewGrid = null;

        cutAnimations.Clear();
        cutAnimations = null;

        dialogLabel = null;

        ReVoice = null;

        playManager = null;

        Destroy(this);
        Destroy(this.gameObject);
    }

    public void OnclickSpeedBoost()
    {
        // Toggles between normal speed and 100x. Clicked_AutoBtn then flips auto mode as well, so
        // a boost press with auto off turns both on.
        if (Time.timeScale > 1f)
        {
            Time.timeScale = 1f;
        }
        else
        {
            Time.timeScale = 100f;
        }
        SetSpeedBoost();

        Clicked_AutoBtn();
    }

    void SetSpeedBoost()
    {
        // Red marks boost as active on both buttons; otherwise they return to white and the label
        // gets its own color.
        if (Time.timeScale > 1)
        {
            btnSpeedBoost.GetComponentInChildren<UISprite>().color = Color.red;
            btnSpeedBoost.GetComponentInChildren<UILabel>().color = Color.red;

            autoBtnSprite.color = Color.red;
        }
        else
        {
            btnSpeedBoost.GetComponentInChildren<UISprite>().color = Color.white;
            btnSpeedBoost.GetComponentInChildren<UILabel>().color = new Color32(0xfb, 0xe3, 0xbd, 0xff);

            autoBtnSprite.color = Color.white;
        }
    }
}
