/*
 * Handles server replies for the playback scene and reacts when chapter, ending or pen-use data
 * has been committed. Event routes value-set replies to the single CallBack slot, which the
 * pen-use methods fill just before sending a private value, so that reply continues play through
 * the model. The chapter path either detours through a review prompt or resets scene ids, advances
 * chapterid, loads the new chapter files through PlayManager.instance.load_dataFile and asks the
 * player to spend pens. Mission or style locks stop that path with a notice popup instead.
 */
using UnityEngine;

public class PlayManager_Event : MonoBehaviour_Event
{

    public delegate void delegateNextCall();
    /// <summary>
    /// One callback at a time; most methods set it to null first so a stale handler cannot fire on
    /// the next reply.
    /// </summary>
    public delegateNextCall CallBack;

    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_SET:
            case MSG_TYPE.ARRAY_VALUE_SET:

                string msg = string.Empty;
                // The token is only logged; any value-set reply fires CallBack regardless of its
                // content.
                msg = ((MSG_paser)_msg).NextTocken();
                Debug.Log(msg);
                
                if (CallBack != null)
                {
                    CallBack.Invoke();
                }
                break;
            case MSG_TYPE.MAIL_SAND:
                Debug.logger.Log(_msg_type);
                break;
            default:
                // Message types not handled here go to the shared server error handler.
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }
    
    /// <summary>
    /// 커밋이 되었으면 엔딩 보여주고 해당씬의 서치가 완료되었다는 것을 보여주어야함. 
    /// </summary>
    public void set_RecivedEnding()
    {
        Debug.LogWarning("챕터 저장후 콜백");

        // Four recorded endings selects the all-endings popup text; otherwise the single-ending
        // text is used, and both branches send the same mail.
        if (AManager.instance.targetLevel.endingChap.Count == 4)
        {
            Debug.LogWarning(" 모든 엔딩을 진행하였습니다. ");
            
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223)
                    , AManager.instance.get_CommonText(162)
                    , ENUM_GROUP.POPUPTYPE.OK
                    , new EventDelegate(PlayManager.instance.MODEL.onPopup_cancel), null);

            Net_ST.I.Call_MailSand_Nick(AManager.instance.basic.Nickname, AManager.instance.basic.Nickname, "i:" + AManager.instance.get_CommonText(466), string.Empty, "12:1");
        }
        else
        {
            Debug.LogWarning(" 엔딩을 진행하였습니다. ");
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223)
                    , AManager.instance.get_CommonText(161)
                    , ENUM_GROUP.POPUPTYPE.OK
                    , new EventDelegate(PlayManager.instance.MODEL.onPopup_cancel), null);
            Net_ST.I.Call_MailSand_Nick(AManager.instance.basic.Nickname, AManager.instance.basic.Nickname, "i:" + AManager.instance.get_CommonText(466), string.Empty, "12:1");

        }


    }

    /// <summary>
    /// 커밋이 되었으면 새로운 챕터로 넘어가게 해줌.
    /// </summary>
    public void set_RecivedChater()
    {
        Debug.LogWarning("챕터 저장후 콜백");
        CallBack = null;

        // The review prompt is shown only after chapter 1 and only once: the flag is set locally
        // and on the server before the popup. OK opens the review page and cancel continues as if
        // no prompt were shown.
        if (AManager.GetManager().chapterid == 1 && !AManager.instance.basic.isReview)
        {
            
            AManager.GetManager().Userinfo.basic.isReview = true;
            Net_ST.I.Call_PrivateValSet("review", "true");
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223)
                    , AManager.instance.get_CommonText(185)
                    , ENUM_GROUP.POPUPTYPE.OK_CANCEL
                    , new EventDelegate(Call_ReviewOpen), new EventDelegate(Call_ReviewClosed));
        }
        else
        {
            
            Call_ReviewClosed();
        }
        
    }

    void Call_ReviewClosed()
    {
        CallBack = null;
        // Resets scene, start line and the player's line id to 1 before chapterid is advanced, so
        // the new chapter starts from its first line.
        AManager.GetManager().sceneid = 1;
        AManager.GetManager().startid = 1;
        PlayManager.instance.id = 1;

        AManager.GetManager().chapterid += 1;

        // If the new chapter is gated by a mission or style, only a notice is shown and the
        // chapter files are not loaded.
        if (AManager.GetManager().Userinfo.mission.isContain_Mission(AManager.GetManager().chapterid))
        {
            AManager.instance.cameraColliderDelay(1f);
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223)
                   , AManager.instance.get_CommonText(163)
                   , ENUM_GROUP.POPUPTYPE.OK
                   , new EventDelegate(PlayManager.instance.MODEL.onPopup_cancel), null);
            return;
        }

        if (AManager.GetManager().Userinfo.mission.isContain_Style(AManager.GetManager().chapterid))
        {
            AManager.instance.cameraColliderDelay(1f);
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223)
                    , AManager.instance.get_CommonText(164)
                    , ENUM_GROUP.POPUPTYPE.OK
                    , new EventDelegate(PlayManager.instance.MODEL.onPopup_cancel), null);
            return;
        }

        AManager.GetManager().scenarioDialogue = AManager.instance.get_DialogueFile(AManager.GetManager().chapterid);
        AManager.GetManager().scenarioCommand = AManager.instance.get_CommandFile(AManager.GetManager().chapterid);

        // The load runs as a coroutine on PlayManager, so the chapter tables are reloaded while
        // the pen popup below is on screen.
        PlayManager.instance.StartCoroutine(PlayManager.instance.load_dataFile());
        AManager.instance.cameraColliderDelay(1f);

        int chapterid = GameManager.Instance.chapterid;
        int sceneid = GameManager.Instance.sceneid;
        int pen = DataManager.Instance.target.GetPenCost(chapterid, sceneid);

        Debug.logger.Log(JalratoDebug.VALUE, "Popup/ chapter : " + chapterid + " / scene : " + sceneid + " / pen : " + pen);
        string[] val = new string[2] { AManager.instance.get_CommonText(147), AManager.instance.get_CommonText(494) };
        // Every "n" in the second text is replaced by the pen cost, so with a cost of 3 the digit
        // appears wherever that letter occurs.
        string contents = val[0] + "\n" + val[1].Replace("n", pen.ToString());
        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223)
                , contents
                , ENUM_GROUP.POPUPTYPE.USE_CANCEL
                , new EventDelegate(PlayManager.instance.MODEL.set_nextChapter), new EventDelegate(PlayManager.instance.MODEL.onPopup_cancel));



    }

    /// <summary>
    /// Takes the player to the store page and the room rather than the next chapter; the chapter
    /// advance in Call_ReviewClosed does not run on this path.
    /// </summary>
    void Call_ReviewOpen()
    {
        CallBack = null;
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
        AManager.instance.cameraColliderDelay(0.5f);
        Net_ST.I.Call_MailSand_Nick(AManager.instance.basic.Nickname, string.Empty, "i:" + AManager.instance.get_CommonText(475), string.Empty, "2:1");
        KakaoLinkManager.GetInstance().openMarket_URL("com.example.storyapp");
        PlayManager.instance.MODEL.gotoMyRoom();

    }

    /// <summary>
    /// 커밋이 되었으면 루트 선택 팝업(RouteSelect anim) 띄움
    /// </summary>
    public void set_RouteSelect()
    {
        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223)
                , AManager.instance.get_CommonText(170)
                , ENUM_GROUP.POPUPTYPE.OK
                , new EventDelegate(PlayManager.instance.MODEL.onPopup_cancel), null);
    }

    /// <summary>
    /// 커밋이 되었으면 엔딩 선택 팝업(EndingSelect anim) 띄움
    /// </summary>
    public void set_EndingSelect()
    {
        PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223)
                , AManager.instance.get_CommonText(176)
                , ENUM_GROUP.POPUPTYPE.OK
                , new EventDelegate(PlayManager.instance.MODEL.onPopup_cancel), null);
    }

    /// <summary>
    /// 연필 사용 후 json 파일 저장하기.
    /// </summary>
    public void Recived_UsePen_Chapter()
    {
        // Cost is read for the current chapter and scene, deducted in the account data and the UI,
        // and both scene and chapter are marked as played before saving.
        int sceneid = GameManager.Instance.sceneid;
        int chapterid = GameManager.Instance.chapterid;
        int pen = DataManager.Instance.target.GetPenCost(chapterid, sceneid);
        Debug.logger.Log(JalratoDebug.VALUE, "EndChapter/ scene : " + sceneid + " / chapter : " + chapterid + " / pen : " + pen);
        AManager.instance.basic.set_PenUse(pen);
        PlayManager.instance.MODEL.ChapterClear();
        CallBack = null;
        Cinema_Manager.instance.minusPen(pen);
        Cinema_Manager.instance.penLabel.text = AManager.instance.basic.Pen.ToString();
        AManager.GetManager().Userinfo.cinemalevel.set_ScenePlay(AManager.instance.basic.target, AManager.GetManager().sceneid);
        AManager.GetManager().Userinfo.cinemalevel.set_ChaptPlay(AManager.instance.basic.target, AManager.GetManager().chapterid);
        string jsonText = AManager.JsonSerialize(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);
        Net_ST.I.Register(this);
        // The callback is set before the save request so the server's value-set reply continues
        // the scene through the model.
        CallBack = PlayManager.instance.MODEL.onClicked_SceneContinue;
        Net_ST.I.Call_PrivateValSet("cinema", jsonText);

        AManager.instance.cameraColliderDelay(1f);
    }

    public void Recived_UsePen_Scene()
    {
        CallBack = null;

        // Charges for the scene being entered: on scene 2 the cost of scene 3 is used, and
        // AManager's sceneid becomes 3 before it is recorded as played.
        int sceneid = GameManager.Instance.sceneid + 1;
        int chapterid = GameManager.Instance.chapterid;
        int pen = DataManager.Instance.target.GetPenCost(chapterid, sceneid);
        Debug.logger.Log(JalratoDebug.VALUE, "EndScene/ scene : " + sceneid + " / chapter : " + chapterid + " / pen : " + pen);
        AManager.instance.basic.set_PenUse(pen);
        Cinema_Manager.instance.minusPen(pen);

        Cinema_Manager.instance.penLabel.text = AManager.instance.basic.Pen.ToString();
        AManager.GetManager().sceneid += 1;
        AManager.GetManager().Userinfo.cinemalevel.set_ScenePlay(AManager.instance.basic.target, AManager.GetManager().sceneid);
        string jsonText = AManager.JsonSerialize(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);
        Net_ST.I.Register(this);
        CallBack = PlayManager.instance.MODEL.onClicked_SceneContinue;
        Net_ST.I.Call_PrivateValSet("cinema", jsonText);

    }

    public void Recived_UseHint()
    {
    }

    void Continue()
    {

    }

    public void request_useCandy()
    {
    }

    public void recived_Candy()
    {
    }

    void OnDestroy()
    {
        // Clearing CallBack keeps a late server reply from invoking a method on a destroyed scene.
        CallBack = null;
        Destroy(this);
    }
}
