/*
 * Drives one chapter book on the story menu, both how it looks and what happens when it is
 * clicked. Awake finds the book's child widgets. Write, set_clearBook, set_OpenBook and
 * set_BookChange then switch the book between its closed, cleared and open looks, and can mark the
 * chapter as a mission or style check. onClicked_Join runs the check_* tests in order and shows a
 * popup whose OK calls CinemaGo or CinemaGo_Pen. When progress must be saved first, the JSON from
 * Set is sent through Net_ST, and the VALUE_SET reply arriving in Event runs Run_Cinema, which
 * calls CinemaPlay and loads the field scene.
 */
using UnityEngine;
using System.Collections;

public class CinemaStoryHandler : MonoBehaviour_Event
{
	public enum BOOK_EVENTTYPE
	{
		NONE,
		STYLE_CHECK,			//스타일 체크
		MISSION_CHECK,
	};

	/// <summary>
	/// Controls which marker the open book shows: the mission sprite, the style-check panel or
	/// neither. OnEnable applies it, and onClicked_Join reads it to route clicks to the mission or
	/// style panels.
	/// </summary>
	public CinemaStoryHandler.BOOK_EVENTTYPE bookEventType;
	public BookInfomation bookinfo;
    UIButton joinButton;
    public UIPanel OpenBook;										//책 열었음
    public UIPanel CloseBook;									//책을 닫았음 (기본상태)
    UILabel closeChapterIdLabel;								//닫았을때의 챕터 라벨
    UILabel openChapterIdLabel;									//열었을때의 챕터 라벨
    UILabel SceneLabel;											//씬 개수 
    UISprite[] routeSprites;
    GameObject fireAnims;
    /// <summary>
    /// Turns a level record into the JSON string sent to the server. It is set to Set by
    /// check_Second_2 and check_Third and cleared by check_First and check_Second_1; CinemaGo only
    /// saves through the server while it is non-null.
    /// </summary>
    delegate string delegateEvent(UserInfomation_CinemaLevel.Cinmelevel t);
    delegateEvent CallBack;
    /// <summary>
    /// Level record prepared by check_Second_2 or check_Third with the chapter and scene about to
    /// be played; it is serialized later by CinemaGo or MinusLabelAnim.
    /// </summary>
    UserInfomation_CinemaLevel.Cinmelevel leveltmp;
    delegate void delegatecallback(object msg);
    /// <summary>
    /// Runs when the server answers a VALUE_SET request. CinemaGo and MinusLabelAnim point it at
    /// Run_Cinema just before they send, so the reply starts the cinema.
    /// </summary>
    delegatecallback Callback_Cinemago;
    UISprite missionSprite;
	UIPanel stylecheckPanel;

	void Awake()
    {
        // Clicks on this object's button call onClicked_Join by name, so that method must keep its
        // name and stay public.
        joinButton = transform.GetComponent<UIButton>();
        joinButton.onClick.Add(new EventDelegate(this, "onClicked_Join"));

		if(missionSprite != null)
			missionSprite.enabled = false;
		
		OpenBook = transform.FindChild("UI/Book Open").GetComponent<UIPanel>();//열린책 을 보여줌   
        CloseBook = transform.FindChild("UI/Book Close").GetComponent<UIPanel>();//책닫힘을 보여줌
        // The books, candle and style panel get depth 3 while the desk and route panel get 2, so
        // in NGUI the book layer draws above the desk.
        OpenBook.depth = 3;
        CloseBook.depth = 3;
        try
        {
            // If any lookup in this block fails, the labels after it stay null and only a log line
            // is written, which is why Write checks both chapter labels for null.
            transform.FindChild("UI/desk").GetComponent<UIPanel>().depth = 2;    //    책상깊이
            closeChapterIdLabel = transform.FindChild("UI/Book Close/Label").GetComponent<UILabel>();
            openChapterIdLabel = transform.FindChild("UI/Book Open/Chapter Label").GetComponent<UILabel>();
            SceneLabel = transform.FindChild("UI/Book Open/Scene Label").GetComponent<UILabel>();
            transform.FindChild("UI/route Panel").GetComponent<UIPanel>().depth = 2;        //컨테이너 깊이촐력
        }
        catch (System.Exception e)
        {
            Debug.Log("루트가 없다." + name);
        }

        // routeSprites stays null if any of the three route icons is missing; set_clearBook
        // catches the exception that routeOn then throws.
        try
        {
            routeSprites = new UISprite[] 
            {
                transform .FindChild("UI/route Panel/1").GetComponent<UISprite>(),      //루트횟수보여줌
                transform .FindChild("UI/route Panel/2").GetComponent<UISprite>(),
                transform .FindChild("UI/route Panel/3").GetComponent<UISprite>()
            };
        }
        catch (System.NullReferenceException e)
        {
            Debug.Log(e.ToString());
        }
        // candlelight
        fireAnims = transform.FindChild("UI/candlelight").gameObject;
        transform.FindChild("UI/candlelight").GetComponent<UIPanel>().depth = 3;      // 그림 깊이
        // The candle flame starts hidden and is only shown by set_clearBook or by an open book
        // that was entered without a pen.
        fireAnims.SetActive(false);		// 초!
		
		try
		{
			missionSprite = transform.FindChild("UI/Book Open/mission txt").GetComponent<UISprite>();
		}
		catch(System.Exception e)
		{
			Debug.Log("미션 텍스쳐를 보유하고 있지 않음."+name);
		}
		
		try
		{
			stylecheckPanel = transform.FindChild("UI/style check").GetComponent<UIPanel>();
			// Books without a style panel just log and keep stylecheckPanel null, and every later
			// use checks for that.
			if(stylecheckPanel != null)
			{
				stylecheckPanel.depth = 3;
				stylecheckPanel.gameObject.SetActive(false);
			}
		}
		catch(System.Exception e)
		{
			Debug.Log("스타일패널 보유하고 있지 않음."+name);
		}
	}

    void Start()
    {
    }

	/// <summary>
	/// Re-applies bookEventType each time the book is enabled: MISSION_CHECK shows only the mission
	/// sprite, STYLE_CHECK shows only the style panel, and NONE hides both.
	/// </summary>
	void OnEnable()
	{
		switch(bookEventType)
		{
		case CinemaStoryHandler.BOOK_EVENTTYPE.NONE:
			if(missionSprite != null)
				missionSprite.enabled = false;		// 스프라이트렌더사용
			
			if(stylecheckPanel != null)		
				stylecheckPanel.gameObject.SetActive(false);
			
			break;
		case CinemaStoryHandler.BOOK_EVENTTYPE.MISSION_CHECK:
			if(missionSprite != null)
				missionSprite.enabled = true;		// 스프라이트렌더사용
			
			if(stylecheckPanel != null)		
				stylecheckPanel.gameObject.SetActive(false);
			
			break;
		case CinemaStoryHandler.BOOK_EVENTTYPE.STYLE_CHECK:
			if(stylecheckPanel != null)		
				stylecheckPanel.gameObject.SetActive(true);
			
			if(missionSprite != null)
				missionSprite.enabled = false;		// 스프라이트렌더사용
			
			break;
		}
	}

	/// <summary>
	/// Network replies arrive here once the book has been registered with Net_ST.I.
	/// </summary>
	public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string temp = string.Empty;
        switch (_msg_type)
        {
            // Array replies only consume their token and start nothing.
            case MSG_TYPE.ARRAY_VALUE_SET:
                temp = (_msg as MSG_paser).NextTocken();
                break;
            case MSG_TYPE.VALUE_SET:
                temp = (_msg as MSG_paser).NextTocken();
                // A VALUE_SET reply is the server confirming the save sent by CinemaGo or
                // MinusLabelAnim, so the pending callback starts the cinema.
                if (Callback_Cinemago != null)
                {
                    Callback_Cinemago(_msg);
                }
                break;
            // Any other message type is passed to the manager's server error handling.
            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }

	/// <summary>
	/// Puts the book in its closed, not yet played state for chapter _chapter and resets the stored
	/// scene to 1.
	/// </summary>
	public void Write(int _chapter)
	{
		if(closeChapterIdLabel != null)
			closeChapterIdLabel.text = _chapter.ToString();
		
		if(openChapterIdLabel != null)
			openChapterIdLabel.text  = _chapter.ToString();
		
		bookinfo.chapterIdx = _chapter;
		bookinfo.sceneIdx = 1;
		
		// The style check runs before the mission check, so a chapter listed in both ends up
		// showing the "mission" sprite on the shared style panel.
		if(AManager.instance.getMission.styleList != null)
		{
			if(AManager.instance.getMission.styleList.Exists(n=>n.chapt==_chapter))
			{
				if(stylecheckPanel != null)
				{
					Debug.Log("스타일체크 챕터: " + _chapter);
					stylecheckPanel.gameObject.SetActive(true);
					stylecheckPanel.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "StyleCheck";
					stylecheckPanel.transform.FindChild("Sprite").GetComponent<UISprite>().MakePixelPerfect();
				}
			}
		}
		
		if(AManager.instance.getMission.missionList != null)
		{
			if(AManager.instance.getMission.missionList.Exists(n=>n.chapt==_chapter))
			{
				if(stylecheckPanel != null)
				{
					stylecheckPanel.gameObject.SetActive(true);
					stylecheckPanel.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = "mission";
					stylecheckPanel.transform.FindChild("Sprite").GetComponent<UISprite>().MakePixelPerfect();
				}
			}
		}


        if (this.OpenBook != null)
            this.OpenBook.gameObject.SetActive(false);
        
        if (this.CloseBook != null)
        {
            CloseBook.transform.FindChild("book texture").GetComponent<UISprite>().spriteName = "book_close";
            CloseBook.gameObject.SetActive(true);
        }
        // The collider is switched off, so a closed, unplayed book ignores clicks until
        // set_clearBook, set_OpenBook or set_BookChange switches it back on.
        GetComponent<Collider>().enabled = false;
	}
    /// <summary>
    /// Shows the cleared look: the closed book with the "book_close02" sprite, the lit candle,
    /// every route icon switched on, and clicks allowed.
    /// </summary>
    public void set_clearBook()
    {
        this.OpenBook.gameObject.SetActive(false);        
        CloseBook.gameObject.SetActive(true);       
        CloseBook.transform.FindChild("book texture").GetComponent<UISprite>().spriteName = "book_close02";
        this.fireAnims.SetActive(true);
        GetComponent<Collider>().enabled = true;

        try
        {
            this.routeOn();
        }
        catch (System.Exception)
        {
        }
    }

    /// <summary>
    /// Shows the open book at scene scid and removes any mission or style marking. chid only
    /// updates the chapter label; bookinfo.chapterIdx is left as it was.
    /// </summary>
    public void set_BookChange(int chid, int scid = 1)
    {
        bookEventType = CinemaStoryHandler.BOOK_EVENTTYPE.NONE;
        bookinfo.sceneIdx = scid;
        bookinfo.isplaying = true;
        openChapterIdLabel.text = chid.ToString();
        SceneLabel.text = scid.ToString();
        SceneLabel.enabled = true;
        CloseBook.gameObject.SetActive(false);
        OpenBook.gameObject.SetActive(true);
        GetComponent<Collider>().enabled = true;
        fireAnims.SetActive(false);
		
		if(missionSprite != null)
			missionSprite.enabled = false;		// 스프라이트렌더사용
		
		if(stylecheckPanel != null)		
			stylecheckPanel.gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the book with the given chapter, scene and pen flag. Unlike set_OpenBook it does not
    /// look at the mission or style lists and leaves bookEventType unchanged.
    /// </summary>
    public void oldset_OpenBook(int chid, int scid,bool usepen)
    {
				bookinfo.chapterIdx = chid;
		        bookinfo.sceneIdx = scid;
		        bookinfo.isplaying = usepen;
		        GetComponent<Collider>().enabled = true;
		        openChapterIdLabel.text = chid.ToString();
		        SceneLabel.text = scid.ToString();
		        CloseBook.gameObject.SetActive(false);
		        OpenBook.gameObject.SetActive(true);
		
				// The candle ends up lit whenever usepen is false: scid 0 with usepen true leaves
				// it off, while scid 0 with usepen false turns it off and then on again.
				if(scid == 0) fireAnims.SetActive(false);
		
		        if (usepen == false)
		            fireAnims.SetActive(true);
    }
	
	/// <summary>
	/// Opens the book for chapter chid at scene scid. Only a pen start at scene 1 can become a
	/// mission or style book, and there the scene number is hidden in favour of the marker. Every
	/// other case shows the scene number.
	/// </summary>
	public void set_OpenBook(int chid,int scid,bool usepen)
	{
		bookEventType = CinemaStoryHandler.BOOK_EVENTTYPE.NONE;
		// The mission loop runs first and the style loop second, so a chapter listed in both ends
		// as STYLE_CHECK with the "StyleCheck_book" sprite.
		if(usepen==true && scid==1 )
		{
			bookinfo.chapterIdx = chid;
	        bookinfo.sceneIdx = scid;
	        bookinfo.isplaying = usepen;
	        GetComponent<Collider>().enabled = true;
			
			for(int i = 0; i < AManager.instance.getMission.missionList.Count; i++)
			{
				if(AManager.instance.getMission.missionList[i].chapt == chid)
				{
					openChapterIdLabel.text = chid.ToString();
					SceneLabel.text = scid.ToString();
					SceneLabel.enabled = false;
					
					if(missionSprite!=null)
						missionSprite.enabled = true;
					
					bookEventType = CinemaStoryHandler.BOOK_EVENTTYPE.MISSION_CHECK;
					break;
				}
			}
			
			//스타일 체크변경
			for(int i = 0; i < AManager.instance.getMission.styleList.Count; i++)
			{
				// A match here replaces the mission sprite's image with the style-check image and
				// takes precedence over a mission match found just before.
				if(AManager.instance.getMission.styleList[i].chapt == chid)
				{
					openChapterIdLabel.text = chid.ToString();
					SceneLabel.text = scid.ToString();
					SceneLabel.enabled = false;
					
					if(missionSprite!=null)
					{
						missionSprite.enabled = true;
						missionSprite.spriteName = "StyleCheck_book";
						missionSprite.MakePixelPerfect();
					}
					
					bookEventType = CinemaStoryHandler.BOOK_EVENTTYPE.STYLE_CHECK;
					break;
				}
			}
		}
		else
		{
			
			// 책정보를 입력
			bookinfo.chapterIdx = chid;
	        // A plain open book: it stores the chapter, scene and pen flag, shows the scene number
	        // and hides the mission sprite.
	        bookinfo.sceneIdx = scid;
	        bookinfo.isplaying = usepen;
	        GetComponent<Collider>().enabled = true;
	        openChapterIdLabel.text = chid.ToString();
	        SceneLabel.text = scid.ToString();
			SceneLabel.enabled = true;
			
			if(missionSprite!=null)
				missionSprite.enabled = false;
		}
		
		// Runs for books that are still NONE, including every case other than a pen start at scene
		// 1, so those can also show the style panel.
		if(bookEventType == CinemaStoryHandler.BOOK_EVENTTYPE.NONE)
		{
			if(AManager.instance.getMission.styleList != null)
			{
				for(int i = 0; i < AManager.instance.getMission.styleList.Count;i++)
				{
					if(AManager.instance.getMission.styleList[i].chapt == chid)
					{
						if(stylecheckPanel != null)
							stylecheckPanel.gameObject.SetActive(true);
						
						bookEventType = CinemaStoryHandler.BOOK_EVENTTYPE.STYLE_CHECK;
						break;
					}
					else
					{
						// Entries that do not match hide the panel, and the first match shows it
						// and stops the loop. For example, list chapters [2, 5] with chid 5 hide
						// the panel at 2 and then show it at 5.
						if(stylecheckPanel != null)
							stylecheckPanel.gameObject.SetActive(false);
						
						bookEventType = CinemaStoryHandler.BOOK_EVENTTYPE.NONE;
					}
				}
			}
		}
		
		// The open book always replaces the closed one, whichever branch ran above.
		CloseBook.gameObject.SetActive(false);
        OpenBook.gameObject.SetActive(true);
		
		//프롤롤그를 클릭했을때
		if(scid == 0) fireAnims.SetActive(false);

        // Same candle rule as oldset_OpenBook: scene 0 turns the flame off, and a start without a
        // pen turns it back on.
        if (usepen == false)
            fireAnims.SetActive(true);
	}
	
	/// <summary>
	/// Picks the scenario files for bookinfo.chapterIdx and switches to the field scene, closing
	/// the story menu if it exists.
	/// </summary>
	void CinemaPlay()
	{
		// Chapter 0 is the prologue. Its fixed command file is used, and the dialogue name is
		// "Story_prologue_" plus the lowercased name of the selected language.
		if(bookinfo.chapterIdx == 0)
		{
			AManager.GetManager().scenarioCommand = "StCmd_prologue";
			string language_shot = GameManager.Instance.selectLang.ToString().ToLower();
			AManager.GetManager().scenarioDialogue = "Story_prologue_" +language_shot;

		}
		else
		{
			// Every other chapter asks the manager for its dialogue and command file names.
			AManager.GetManager().scenarioDialogue = AManager.instance.get_DialogueFile(bookinfo.chapterIdx);	// Resources/Story 에 위치하는 대화파일을 가져옴.
			AManager.GetManager().scenarioCommand = AManager.instance.get_CommandFile(bookinfo.chapterIdx);	// Resources/Story 에 위치하는 커맨드스토리를 가져옴.
		}

        GameManager.Instance.ChangeScene(ENUM_GROUP.SCENE_NAME.FIELD);

        if (StoryMenu.instance != null)
            StartCoroutine(StoryMenu.instance.Close());
	}

    /// <summary>
    /// Matches the delegatecallback signature, so it can be stored in Callback_Cinemago; the
    /// message itself is ignored.
    /// </summary>
    void Run_Cinema(object obj)
    {
        CinemaPlay();
    }

    /// <summary>
    /// OK handler for popups that need no pen; id is the start id that the check_* method put into
    /// the popup's parameter.
    /// </summary>
    void CinemaGo(int id)
    {
        Debug.Log("시작 인덱스: "+id);
        AManager.GetManager().startid = id;
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        // When CallBack is set, the level record is saved to the server first, and the cinema only
        // starts once the VALUE_SET reply reaches Event. When it is not set, the cinema starts at
        // once.
        if (CallBack != null)
        {
            string cinema = CallBack(leveltmp);
            Callback_Cinemago = null;
            Callback_Cinemago = new delegatecallback(Run_Cinema);
            Net_ST.I.Register(this);
            // CallBack is cleared after the request is sent, so a second OK cannot send a second
            // save.
            Net_ST.I.Call_PrivateValSet("cinema", cinema);
            Debug.Log("펜 소모 하여 시네마 진입..");
            CallBack = null;
        }
        else
        {
            CinemaPlay();
            Debug.Log("펜소모없이 시네마 진입.");
        }
    }

    /// <summary>
    /// OK handler for popups that cost pens. The cost is looked up from GameManager's current
    /// chapter and scene.
    /// </summary>
    void CinemaGo_Pen(int id)
    {
        Debug.Log("시작 인덱스: "+id);
        AManager.GetManager().startid = id;

        int scene = GameManager.Instance.sceneid;
        int chapter = GameManager.Instance.chapterid;
        int pen = DataManager.Instance.target.GetPenCost(chapter, scene);
        Debug.logger.Log(JalratoDebug.VALUE, "CinemaGo/ scene : " + scene + " / chapter : " + chapter + " / pen : " + pen);
              
        // 보유펜 체크
        if (AManager.instance.basic.Pen < pen)
        {
            // With too few pens, the only result is a notice popup; nothing is spent and nothing
            // is sent.
            this.StartCoroutine(this.CinemaGo_Pen_C());
        }
        else
        {
            AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
            // The pens are spent locally first. The server request goes out from MinusLabelAnim
            // after its one-second animation.
            AManager.instance.basic.set_PenUse(pen);

            Net_ST.I.Register(this);
            this.StartCoroutine(this.MinusLabelAnim());
        }
    }

    /// <summary>
    /// Closes the submenu, waits for every open popup to close, and then shows the popup about not
    /// having enough pens.
    /// </summary>
    IEnumerator CinemaGo_Pen_C()
    {
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);

        // Waiting is needed because PopupManager holds one popup at a time, and the OK_CANCEL
        // popup that led here may still be open.
        while (PopupManager.instance.popup != null)
        {
            yield return null;
        }

        Debug.logger.Log("pen : " + AManager.instance.basic.Pen);

        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(419), AManager.instance.get_CommonText(146), ENUM_GROUP.POPUPTYPE.OK);
    }

    /// <summary>
    /// Plays the pen-spending animation for one second, then saves leveltmp and the current pen
    /// count to the server. The reply starts the cinema through Run_Cinema.
    /// </summary>
    IEnumerator MinusLabelAnim()
    {
        // Input through the camera collider is delayed by one second, the same length as the wait
        // below, so clicks are ignored while the animation plays.
        AManager.instance.cameraColliderDelay(1);

        int scene = GameManager.Instance.sceneid;
        int chapter = GameManager.Instance.chapterid;
        int pen = DataManager.Instance.target.GetPenCost(chapter, scene);

        Debug.logger.Log(JalratoDebug.VALUE, "MinusLabel / scene : " + scene + " / chapter : " + chapter + " / pen : " + pen);

        StoryMenu.instance.UI.minus_usePenAnim(pen);
        yield return new WaitForSeconds(1);

        Callback_Cinemago = null;
        Callback_Cinemago = new delegatecallback(Run_Cinema);
        string cinema = Set(leveltmp);
        // The request packs both values into one string, "cinema|<json>|pen|<count>". The pen
        // count is read here, after set_PenUse has run.
        Net_ST.I.Call_PrivateValSet("cinema|" + cinema + "|pen|" + AManager.instance.basic.Pen.ToString());
    }

    /// <summary>
    /// Entry point for clicks on the book. It stores the chapter and scene on the manager, then
    /// picks one popup or panel by testing the cases in a fixed order.
    /// </summary>
    public void onClicked_Join()
    {
        // The popups call CinemaGo by name through this delegate; each check_* method fills its
        // first parameter with the start id.
        EventDelegate ed = new EventDelegate(this, "CinemaGo");
        EventDelegate.Parameter p = new EventDelegate.Parameter();
        //1.이전에 완료된 챕터일경우 즉시 시작함.
        //2.시작하지 않은 챕터는(클리어 하지 않은) 1번스테이지로 시작함.
        //3.시작한챕터(진행중인)는 시작점부터 시작.(펜을 소모할 경우 시작점 셋팅 + 진행중인 씬을 셋팅하여줌. 
        //4.펜을 소모해서 시작하는 경우 현재씬이탈시 정보가 유지됨.

        AManager.GetManager().chapterid = bookinfo.chapterIdx;
        AManager.GetManager().sceneid = bookinfo.sceneIdx;

		//미션챕터일경우
		if(bookEventType == CinemaStoryHandler.BOOK_EVENTTYPE.MISSION_CHECK)
		{
			// Mission and style books open their own panels instead of any popup.
			StartCoroutine(MissionCheck_Open());
			return;
		}
		else if(bookEventType == CinemaStoryHandler.BOOK_EVENTTYPE.STYLE_CHECK)
		{
			StartCoroutine(StyleCheck_Open());
			return;
		}
		
        //완료된 챕터일경우
        if (check_First(ref p, ed))
        {
            // A cleared or ending chapter is checked first, so replaying it never costs pens and
            // never saves progress.
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(419), AManager.instance.get_CommonText(148), ENUM_GROUP.POPUPTYPE.OK_CANCEL, ed);
			return;
        }
        //진행중이던 게임일경우 정보를 유지함.
        if (check_Second_1(ref p, ed))
        {
            // The chapter already being played with a scene above 0 continues without pens or a
            // save.
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(419), AManager.instance.get_CommonText(148), ENUM_GROUP.POPUPTYPE.OK_CANCEL, ed);
			return;
        }
        //펜을 소모하여 게임을 시작


        ed = new EventDelegate(this, "CinemaGo_Pen");
        p = new EventDelegate.Parameter();

       
        // The chapter being played but still at scene 0 costs pens.
        if (check_Second_2(ref p, ed))
        {
            int PenCost = DataManager.Instance.target.GetPenCost(bookinfo.chapterIdx, bookinfo.sceneIdx);
            string[] total = { AManager.instance.get_CommonText(147), AManager.instance.get_CommonText(494) };
            // Replace swaps every "n" in the text for the pen cost before the two text lines are
            // joined.
            string txt = total[0] + "\n" + total[1].Replace("n", PenCost.ToString());

            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(419), txt, ENUM_GROUP.POPUPTYPE.OK_CANCEL, ed);
			return;
        }

        //펜을 소모하여 타이틀로 시작.
        if (check_Third(ref p, ed))
        {
            // With no chapter in progress (playChap 0), the book starts at scene 1 for pens. If no
            // check matches, the click does nothing.
            int PenCost = DataManager.Instance.target.GetPenCost(bookinfo.chapterIdx, bookinfo.sceneIdx);
            string[] total = { AManager.instance.get_CommonText(147), AManager.instance.get_CommonText(494) };
            string txt = total[0] + "\n" + total[1].Replace("n", PenCost.ToString());

            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(419), txt, ENUM_GROUP.POPUPTYPE.OK_CANCEL, ed);
			return;
        }
    }

    /// <summary>
    /// Matches when no chapter is in progress. It prepares leveltmp for this chapter at scene 1 and
    /// sets the start id from get_BeginId. It also writes scene 1 back to bookinfo.
    /// </summary>
    private bool check_Third(ref EventDelegate.Parameter p, EventDelegate e)
    {
        var targetLevel = AManager.instance.targetLevel;
        if (targetLevel.playChap == 0)
        {
            leveltmp = AManager.instance.targetLevel;
            leveltmp.playChap = bookinfo.chapterIdx;
            leveltmp.playScene = bookinfo.sceneIdx = 1;
            AManager.GetManager().chapterid = bookinfo.chapterIdx;
            AManager.GetManager().sceneid = 1;
            p.value = AManager.instance.get_BeginId(bookinfo.chapterIdx, bookinfo.sceneIdx);
            e.parameters[0] = p;
            CallBack = Set;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Matches when this chapter is in progress with a scene above 0. The start id comes from
    /// get_BeginId, and CallBack is cleared so nothing is saved.
    /// </summary>
    private bool check_Second_1(ref EventDelegate.Parameter p, EventDelegate e)
    {
        if (AManager.instance.targetLevel.playChap == bookinfo.chapterIdx)
        {
            if (AManager.instance.targetLevel.playScene > 0)
            {
                CallBack = null;
                p.value = AManager.instance.get_BeginId(bookinfo.chapterIdx, bookinfo.sceneIdx);
                e.parameters[0] = p;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Matches when this chapter is in progress at scene 0. It copies the manager's scene id into
    /// leveltmp.playScene and sets the start id from get_BeginId.
    /// </summary>
    private bool check_Second_2(ref EventDelegate.Parameter p, EventDelegate e)
    {
        if (AManager.instance.targetLevel.playChap == bookinfo.chapterIdx)
        {
            if (AManager.instance.targetLevel.playScene == 0)
            {
                p.value = AManager.instance.get_BeginId(bookinfo.chapterIdx, bookinfo.sceneIdx);
                e.parameters[0] = p;


                AManager.GetManager().sceneid = bookinfo.sceneIdx;
                leveltmp = AManager.instance.targetLevel;
                leveltmp.playScene = AManager.GetManager().sceneid;

                CallBack = Set;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Matches chapters that appear in clearChap or endingChap. The start id is fixed at 1 and
    /// CallBack is cleared.
    /// </summary>
    private bool check_First(ref EventDelegate.Parameter p, EventDelegate e)
    {
        if(AManager.instance.targetLevel.clearChap.Contains(bookinfo.chapterIdx)
            || AManager.instance.targetLevel.endingChap.Contains(bookinfo.chapterIdx))
        {
            Debug.Log("완료된 챕터");
            p.value = 1;

            e.parameters[0] = p;
            CallBack = null;

            return true;
        }
        return false;
    }

    /// <summary>
    /// Instantiates the style-check panel under the root object, places it at z -60, drops
    /// "(Clone)" from its name, and passes it this chapter's entry from the style list.
    /// </summary>
    public IEnumerator StyleCheck_Open()
    {
        GameObject target = Resources.Load<GameObject>("Prefabs/Panel/StyleCheck Panel");
        NGUITools.AddChild(transform.root.gameObject, target);
        StyleCheck_Manager.instance.transform.localPosition = VVector3.GetVector3(0, 0, -60);
        StyleCheck_Manager.instance.name = StyleCheck_Manager.instance.name.Replace("(Clone)", string.Empty);

        var p = AManager.instance.getMission.styleList.Find(n => n.chapt == bookinfo.chapterIdx);
        StartCoroutine(StyleCheck_Manager.instance.set_Style( p ));

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Same steps for the mission-check panel, which is then given the chapter number through its
    /// model.
    /// </summary>
    IEnumerator MissionCheck_Open()
    {
        GameObject target = Resources.Load<GameObject>("Prefabs/Panel/MissionCheck Panel");
        NGUITools.AddChild(transform.root.gameObject, target);
        MissionCheck_Manager.instance.transform.localPosition = VVector3.GetVector3(0, 0, -60);
        MissionCheck_Manager.instance.name = MissionCheck_Manager.instance.name.Replace("(Clone)", string.Empty);

        MissionCheck_Manager.instance.MODEL.setChapter(bookinfo.chapterIdx);

        yield return new WaitForEndOfFrame();
    }

    /// <summary>
    /// Stores t at index basic.target of the cinema level list, writes the whole list to
    /// CINEMALEVEL_PATH, and returns the same JSON for the server request.
    /// </summary>
    string Set(UserInfomation_CinemaLevel.Cinmelevel t)
    {
        AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target] = t;
        string json = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);//외부파일로 저장
        return json;
    }

    void penCheck()
    {
    }

    /// <summary>
    /// Switches all route icons to the "route_icon_n" sprite; it throws if routeSprites was never
    /// filled.
    /// </summary>
    public void routeOn()
    {
        for (int i = 0; i < routeSprites.Length; i++)
            routeSprites[i].spriteName = "route_icon_n";
    }

    /// <summary>
    /// Drops the cached widget references and then destroys this component.
    /// </summary>
    void OnDestory()
    {
        OpenBook = null;
        CloseBook = null;
        SceneLabel = null;
        
        joinButton = null;
        routeSprites = null;
        closeChapterIdLabel = openChapterIdLabel = null;
        Destroy(this);
    }

	
}
