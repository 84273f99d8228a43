/*
 * Hosts the SNS screen and switches between four sub-panels (friends, board, search, waiting
 * requests), keeping at most one of them open. Open activates the panel, registers the SNS submenu
 * and asks the SNS_Event model, which is added in Awake, for the friend list. SNSOpen shows the
 * friend panel, fades the screen in and slides in the menus. Close shuts any open sub-panel, fades
 * out, starts the parent's "catsleOpen" coroutine and then releases everything. RndFriendRoom
 * loads the friend-room prefab on demand.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SNSManager : NguiAnimBase {
    [System.Serializable]
    public class NGUILink
    {
        public UILabel friendMent;

        public UILabel[] buttonGameFriend;
        public UILabel[] buttonAddFriend;
        public UILabel[] buttonWaitRequest;

        public UILabel buttonHelp;

    }

	public static SNSManager  instance;
	public UIPanel thisPanel;
	public NguiAnim[] menuAnims;
    public SNS_Event MODEL { get; set; }

	public  SubPanel FriendPanel;
	public  SubPanel BBSPanel;
	public  SubPanel SearchPanel;
    public  SubPanel WaitPanel;

    /// <summary>
    /// Holds the open sub-panel; Push keeps it to at most one entry by dequeuing before it
    /// enqueues.
    /// </summary>
    private Queue<SubPanel> queue = new Queue<SubPanel>();
    public List<GameFriend_SlotInfo> friendList;
    public List<Request_friend> requestFriendList;
    public int invite_Count;

    public string Search_Parent = string.Empty;

    private GamePlay_Base parent;
    public SNSManager.NGUILink gui;

    public GamePlay_Base Parent 
    {
        get
        {
            // Looked up once on the AManager object and then cached.
            if (parent == null)
            {
                parent = AManager.GetManager().GetComponent<GamePlay_Base>();
            }
            return parent;
        }
    }

	void Awake()
    {
		instance = this;
        GamePlay_Base gp = GameManager.Instance.baseUI as GamePlay_Base;
        gp.setSceneName(AManager.instance.get_CommonText(404));

        MODEL = this.gameObject.AddComponent<SNS_Event>();	
	}

	// Use this for initialization
	void Start () 
    {
        SetLabel();
	}

    private void SetLabel()
    {
        gui.friendMent.text = AManager.instance.get_CommonText(502);
        for (int i = 0; i < gui.buttonGameFriend.Length; i++)
        {
            gui.buttonGameFriend[i].text = AManager.instance.get_CommonText(38);
        }
        for (int i = 0; i < gui.buttonAddFriend.Length; i++)
        {
            gui.buttonAddFriend[i].text = AManager.instance.get_CommonText(40);
        }

        for (int i = 0; i < gui.buttonWaitRequest.Length; i++)
        {
            gui.buttonWaitRequest[i].text = AManager.instance.get_CommonText(41);
        }

        gui.buttonHelp.text = AManager.instance.get_CommonText(373);
    }

    void Push(ref SubPanel panel)
    {
        if (panel == null)
        {
            return;
        }
        
        // 큐에 이미 패널이 존재할 경우 취소.
        if (queue.Contains(panel))
        {
            return;
        }

        // 큐의 갯수가 0 보다 클경우.
        if (queue.Count > 0)
        {
            // 큐의 첫번째 요소를 닷큐하여 값을 반환받는다.
            StartCoroutine(queue.Dequeue().Close());
        }

        // 큐에 새로운 패널이 존재하지 않을 경우. 인큐하여 새로운 패널을 큐에 집어넣는다.
        if (!queue.Contains(panel))
        {
            // The previous panel's Close coroutine runs on this component while the new panel is
            // activated and opened right away, so the two animations overlap.
            queue.Enqueue(panel);
            queue.Peek().gameObject.SetActive(true);
            queue.Peek().Open();
        }
    }

    public void SNSOpen()
    {
        Push(ref FriendPanel);

        // The tween returned by Begin is given explicit from and to values, so the fade starts
        // fully transparent and ends opaque over 0.5 s; LoadEnd ends the loading screen when it
        // finishes.
        TweenAlpha alpha = TweenAlpha.Begin(thisPanel.gameObject, 0.5f, 0f);
        alpha.from = 0f;
        alpha.to = 1f;
        alpha.duration = 0.5f;
        alpha.onFinished.Add(new EventDelegate(LoadEnd));
        alpha.PlayForward();

        if (menuAnims == null)
        {
            Debug.LogError("메뉴애니메이션이 할당 되지 않았습니다.");
        }

        for (int i = 0; i < menuAnims.Length; i++)
        {
            if (menuAnims[i] != null)
                menuAnims[i].MoveIn();
        }
    }

    public override void Open()
    {
        if (!thisPanel.gameObject.activeInHierarchy)
        {
            thisPanel.gameObject.SetActive(true);
        }

        thisPanel.depth = 2;	
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.SNS);

        // The friend list arrives through MODEL; Friend_Control.Open later sizes its slot list
        // from friendList.
        MODEL.Request_FriendList();
    }

    void LoadEnd()
    {
        ScreenManager.Instance.EndLoading();
    }

    public void BackBtn()
    {
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    public override IEnumerator Close()
    {
        // Every queued sub-panel is dequeued and its Close coroutine is started without waiting
        // for it to finish.
        while (queue.Count > 0)
        {
            StartCoroutine(queue.Dequeue().Close());
        }

		TweenAlpha alpha = TweenAlpha.Begin(this.gameObject, 0.3f, 0);
		alpha.from = 1f;
		alpha.to = 0f;
		alpha.Play();
        // The coroutine is started on Parent by name, so it keeps running after this object is
        // destroyed.
        Parent.StartCoroutine("catsleOpen", string.Empty);

        // Waits 0.5 s, longer than the 0.3 s fade, before Release destroys this object and its
        // sub-panels.
        yield return new WaitForSeconds(0.5f);
        this.Release();
    }

	public void RndFriendRoom(string _nick)
	{
		// Does nothing if a friend room already exists, so only one can be open at a time.
		if (FriendRoom_Control.instacne == null)
		{
			GameObject prefab = Resources.Load("Prefabs/Panel/FriendRoom Panel") as GameObject;

			NGUITools.AddChild(transform.parent.gameObject, prefab);

            // Relies on the instantiated prefab setting FriendRoom_Control.instacne while AddChild
            // runs; the scale is then reset to one and the model fetches the friend's info by
            // nickname.
            FriendRoom_Control.instacne.transform.localScale = Vector3.one;
			Resources.UnloadUnusedAssets();
            FriendRoom_Control.instacne.transform.localScale = Vector3.one;
			FriendRoom_Control.instacne.MODEL.get_FriendInfo(_nick);
		}
	}

	public void Clicked_Friend()
	{
		Debug.Log ("친구리스트 클릭.");
        Push(ref FriendPanel);
	}

	public void Clicked_BBS()
	{
		Debug.Log ("게시판 클릭.");
        Push(ref BBSPanel);
	}

	public void Clicked_Search()
	{
		Debug.Log ("친구찾기 클릭.");
        Push(ref SearchPanel);
	}

    public void Clicked_Wait()
    {
        Debug.Log("대기리스트 클릭.");
        Push(ref WaitPanel);
    }

    public void onClicked_Help()
    {
        GamePlay_Base gp = AManager.GetManager().baseUI as GamePlay_Base;
        gp.Open_Help(ENUM_GROUP.SUBMENU.SNS);
    }

	private void Release()
	{
        // Releases each sub-panel before clearing the references, then destroys both this
        // component and its GameObject.
        instance = null;

        MODEL = null;
		
        if (menuAnims != null)
        {
            for (int i = 0; i < menuAnims.Length; i++)
            {
                menuAnims[i] = null;
            }
        }
        menuAnims = null;

        if (friendList != null)
        {
            friendList.Clear();
        }
        friendList = null;

	    if(requestFriendList != null)
        {
            requestFriendList.Clear();
        }
        requestFriendList = null;

        if (FriendPanel != null)
        {
            FriendPanel.Release();
        }

        if (SearchPanel != null)
        {
            SearchPanel.Release();
        }

        if (WaitPanel != null)
        {
            WaitPanel.Release();
        }

        if (BBSPanel != null)
        {
            BBSPanel.Release();
        }

        if (queue != null)
        {
            queue.Clear();
        }

        
        FriendPanel =null;
        SearchPanel =null;
        WaitPanel =null;
        BBSPanel =null;
        queue =null;
        parent =null;
        
        thisPanel =null;
		
		Destroy (this);
        Destroy(this.gameObject);
	}

}
