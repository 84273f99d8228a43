/*
 * Handles server replies for guest login and turns the login reply's ordered tokens into the
 * user's basic info, parts, normal items, mail count and cinema level, then chains further
 * requests before changing scene. Event dispatches on message type. A FIND_ID reply stores the uid
 * and sends the login request. The LOGIN reply starts a fixed sequence: cinema data is read, the
 * mission value is requested and comes back as VALUE_GET through the shared CallBack, then
 * charge_time is requested and handled under PUBLIC_VALUE. On Android a VALUE_SET round trip
 * follows; on other platforms the flow goes straight on, and both paths end in Next_Scene.
 */
using System;
using UnityEngine;
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft;

/// <summary>
/// 응답결과를 받는다.
/// </summary>
/// 
public class GuestJoin_Model : MonoBehaviour_Event
{
  /// <summary>
  /// Handler for the next VALUE_GET reply: recived_cinemaInfo arms it with recived_missionInfo just
  /// before requesting "mission", and recived_missionInfo clears it again.
  /// </summary>
  delegate void delegatecallback(string msg);
  private delegatecallback CallBack;

  private GuestJoin_UI UI
  {
    get
    {
      return GuestJoin_Manager.instance.UI;
    }
  }

  /// <summary>
  /// Routes each reply by type, and most error paths end loading and re-enable the login button so
  /// the user can try again.
  /// </summary>
  public override void Event(MSG_TYPE _msg_type, object _msg)
  {
    Debug.logger.Log(JalratoDebug.SERVER, _msg_type + "/" + _msg);

    var data = string.Empty;

    switch (_msg_type)
    {
      case MSG_TYPE.LOGIN: // 게스트 로그인.
        {
          data = ((MSG_paser)_msg).GetText();

          // Each NextTocken call consumes the next field, so these reads must keep this exact
          // order; the unused reads only skip fields so the later ones stay aligned.
          var uid = ((MSG_paser)_msg).NextTocken();
          var unused1 = ((MSG_paser)_msg).NextTocken();
          var unused2 = ((MSG_paser)_msg).NextTocken();
          var name = ((MSG_paser)_msg).NextTocken();
          var FreeTicket = ((MSG_paser)_msg).NextTocken();
          var lv = ((MSG_paser)_msg).NextTocken();
          var fav = ((MSG_paser)_msg).NextTocken();
          var title = ((MSG_paser)_msg).NextTocken();
          var unused3 = ((MSG_paser)_msg).NextTocken();
          var unused4 = ((MSG_paser)_msg).NextTocken();

          var mailcnt = ((MSG_paser)_msg).NextTocken();
          Debug.Log("mailcnt :" + mailcnt);

          var _normals = ((MSG_paser)_msg).NextTocken();
          var allparts = ((MSG_paser)_msg).NextTocken();
          var putons = ((MSG_paser)_msg).NextTocken();

          var target = ((MSG_paser)_msg).NextTocken();
          var unused5 = ((MSG_paser)_msg).NextTocken();

          var avata = ((MSG_paser)_msg).NextTocken();
          var talk = ((MSG_paser)_msg).NextTocken();
          var nick = ((MSG_paser)_msg).NextTocken();
          var beauty = ((MSG_paser)_msg).NextTocken();
          var noticeState = ((MSG_paser)_msg).NextTocken();
          // An empty notice state falls back to "5" so the int.Parse in the
          // UserInfomation_BasicInfo call below does not fail on it.
          if (string.IsNullOrEmpty(noticeState))
          {
            noticeState = "5";
          }
          var beautyList = ((MSG_paser)_msg).NextTocken();
          var ct = ((MSG_paser)_msg).NextTocken();
          var showtime = ((MSG_paser)_msg).NextTocken();
          bool is_endtime = false;
          // is_endtime depends only on whether showtime has any text; its content is not used.
          if (showtime != string.Empty)
            is_endtime = true;

          // With no name, the name panel opens, the top submenu of the current scene is popped,
          // the guest panel closes and loading stops here.
          if (name == string.Empty)
          {
            (AManager.GetManager().baseUI as Title).Open_NamePanel();
            AManager.GetManager().SceneStack.Peek().Pop();
            StartCoroutine(GuestJoin_Manager.instance.Closed());
            return;
          }
          // With a name but no nick, the name panel opens pre-filled with the name, and login data
          // is not stored.
          if (nick == string.Empty)
          {
            (AManager.GetManager().baseUI as Title).Open_NamePanel();
            (AManager.GetManager().baseUI as Title).userNick.set_Nick(name);
            AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
            return;
          }
          // avata and talk each need at least four comma-separated integers, and only the first
          // four are kept, e.g. "3,0,7,1,9" gives {3,0,7,1}.
          var intAvatar = avata.Split(',');
          int[] intavataArray = new[]
          {
            int.Parse(intAvatar[0]),
            int.Parse(intAvatar[1]),
            int.Parse(intAvatar[2]),
            int.Parse(intAvatar[3])
          };

          var intTalk = talk.Split(',');
          int[] inttalkArray = new[]
          {
            int.Parse(intTalk[0]),
            int.Parse(intTalk[1]),
            int.Parse(intTalk[2]),
            int.Parse(intTalk[3])
          };

          // "none" maps to None; any other text must exactly match a TargetsName member name, or
          // Enum.Parse throws.
          var enumTarget = target == "none" ? ENUM_GROUP.TargetsName.None : (ENUM_GROUP.TargetsName)System.Enum.Parse(typeof(ENUM_GROUP.TargetsName), target);
          if (FreeTicket == string.Empty)
            FreeTicket = "0";
          // An empty mail count becomes 0 instead of being parsed.
          if (mailcnt == string.Empty)
            AManager.GetManager().Userinfo.mailCount = 0;
          else
            AManager.GetManager().Userinfo.mailCount = int.Parse(mailcnt);

          // If any field fails to parse here, the user sees a toast, loading ends and login is
          // re-enabled, and the handler returns before parts, items or stored credentials are
          // touched.
          try
          {
            AManager.GetManager().Userinfo.basic = new UserInfomation_BasicInfo(UI.getId, uid, name, nick, enumTarget, int.Parse(lv), int.Parse(fav), intavataArray, inttalkArray, title, int.Parse(noticeState), int.Parse(beauty), int.Parse(FreeTicket), is_endtime, ENUM_GROUP.Login_Type.Guest);
          }
          catch (Exception)
          {
            Debug.LogError("기본정보 파싱중 오류 발생.");
            KakaoLinkManager.GetInstance().toastMessage("Error");
            ScreenManager.Instance.EndLoading();
            GuestJoin_Manager.instance.UI.SetLoginButton(true);
            return;
          }

          // The beauty list is rebuilt from '|'-separated entries with empty ones skipped, e.g.
          // "a||b|" yields a and b.
          AManager.GetManager().Userinfo.basic.Beauty_List.Clear();
          if (beautyList != string.Empty)
          {
            var list_beauty = beautyList.Split('|');
            for (var i = 0; i < list_beauty.Length; i++)
            {
              if (!string.IsNullOrEmpty(list_beauty[i]))
              {
                AManager.GetManager().Userinfo.basic.Beauty_List.Add(list_beauty[i]);
              }
            }
          }

          // Parts and normal items each have their own try, so a bad value there only shows a
          // toast and login still goes on to the cinema step.
          var inputAllParts = allparts.Split(',');
          var inputPutons = putons.Split(',');
          try
          {
            recived_PartsItems(inputAllParts, inputPutons);
          }
          catch (Exception)
          {
            Debug.LogError("파츠정보 파싱중 오류 발생.");
            KakaoLinkManager.GetInstance().toastMessage("Error");
          }
          try
          {
            recived_normal(_normals);
          }
          catch (Exception)
          {
            Debug.LogError("노멀아이템 파싱중 오류 발생.");
            KakaoLinkManager.GetInstance().toastMessage("Error");
          }
          // Starts the chained requests; the rest of login continues in the VALUE_GET and
          // PUBLIC_VALUE cases.
          recived_cinemaInfo(ct);

          if (GuestJoin_Manager.instance.gui.toggleSave.value)
            PlayerPrefs.SetInt("guest_save", 1);
          else
            PlayerPrefs.SetInt("guest_save", 0);

          // With the toggle off, stored credentials are deleted only when the stored id differs
          // from the typed one. For example, if "abc" is stored and "abc" is typed, they are kept.
          if (GuestJoin_Manager.instance.gui.toggleSave.value)
          {
            PlayerPrefs.SetString("guest_id", UI.idInput.value);
            PlayerPrefs.SetString("guest_pw", UI.pwInput.value);
            PlayerPrefs.Save();
          }
          else if (PlayerPrefs.HasKey("guest_id") && PlayerPrefs.HasKey("guest_pw") && !PlayerPrefs.GetString("guest_id").Equals(UI.idInput.value))
          {
            PlayerPrefs.DeleteKey("guest_id");
            PlayerPrefs.DeleteKey("guest_pw");
            PlayerPrefs.Save();
          }
          StartCoroutine(GuestJoin_Manager.instance.Closed());
        }
        break;
      case MSG_TYPE.FIND_ID:
        {
          // The FIND_ID reply's token is taken as the uid and used for the login request.
          var msg = ((MSG_paser)_msg).NextTocken();
          recived_Msg(msg);
          ScreenManager.Instance.EndLoading();
        }
        break;
      case MSG_TYPE.VALUE_GET:
        {
          data = ((MSG_paser)_msg).NextTocken();
          // A VALUE_GET reply that arrives while CallBack is null is dropped.
          if (CallBack != null) CallBack(data);
        }
        break;
      case MSG_TYPE.PUBLIC_VALUE:
        {
          recived_chargeTime(_msg);
        }
        break;
      // Reached on Android after recived_chargeTime sets the app values, and it finishes the same
      // way as the non-Android branch.
      case MSG_TYPE.VALUE_SET:
        FullScreenAd_Manager.instance.RequestEventURLs(Next_Scene);
        break;
      case MSG_TYPE.SERVER_MSG_PASSWORD_WRONG:
        {
          ScreenManager.Instance.EndLoading();
          GuestJoin_Manager.instance.UI.SetLoginButton(true);
          PopupManager.instance.AddPopup(AManager.instance.get_CommonText(347), AManager.instance.get_CommonText(131), ENUM_GROUP.POPUPTYPE.OK, null, null);
        }
        break;
      default:
        ScreenManager.Instance.EndLoading();
        GuestJoin_Manager.instance.UI.SetLoginButton(true);
        AManager.instance.Server_ErrorMsg(_msg_type, _msg);
        break;
    }
  }

  public IEnumerator Open()
  {
    yield return StartCoroutine(UI.uiOpen());
  }
  public IEnumerator Closed()
  {
    yield return StartCoroutine(UI.uiClosed());
  }
  /// <summary>
  /// Saves the uid under guest_uid, so the next login click with matching stored id and password
  /// can skip the find-id request. It then logs in with the hash of the typed password.
  /// </summary>
  public void recived_Msg(string msg)
  {
    Debug.Log(" =================  Cliend : 정상적으로 데이터를 받았습니다. ==================");

    PlayerPrefs.SetString("guest_uid", msg);
    AManager.instance.uid = msg;
    AdIntegrated.instance.UId = AManager.instance.uid;
    Net_ST.I.Call_Login(msg, Net_ST.I.GetHash(UI.pwInput.value).ToString(), "android_free");
  }
  /// <summary>
  /// Both lists are cleared, then filled; an empty input such as "" splits into one empty entry,
  /// and int.Parse throws, leaving the lists empty or partly filled for the caller's catch.
  /// </summary>
  private void recived_PartsItems(string[] allparts, string[] putons)
  {
    Debug.Log(" =================  Cliend : 유저 데이터 Get. ==================");
    AManager.GetManager().Userinfo.partsitems.MyAllParts.Clear();
    AManager.GetManager().Userinfo.partsitems.MyPutOnParts.Clear();

    for (int i = 0; i < allparts.Length; i++)
    {
      AManager.GetManager().Userinfo.partsitems.MyAllParts.Add(int.Parse(allparts[i]));
    }
    for (int i = 0; i < putons.Length; i++)
    {
      AManager.GetManager().Userinfo.partsitems.MyPutOnParts.Add(int.Parse(putons[i]));
    }
  }
  /// <summary>
  /// Deserializes the cinema JSON, then sets CallBack before sending the request so that the
  /// mission reply finds its handler.
  /// </summary>
  private void recived_cinemaInfo(string msg)
  {
    CallBack = null;
    AManager.GetManager().Userinfo.cinemalevel = JsonConvert.DeserializeObject<UserInfomation_CinemaLevel>(msg);

    CallBack = recived_missionInfo;
    Net_ST.I.Call_PrivateValGet("mission");
  }
  private void recived_missionInfo(string msg)
  {
    Debug.Log(" =========  미션 받은 데이터 ==========");
    Debug.Log(msg);

    // Clearing CallBack keeps later VALUE_GET replies from running the mission handler again.
    CallBack = null;
    AManager.GetManager().Userinfo.mission = JsonConvert.DeserializeObject<UserInfomation_Mission>(msg);

    Net_ST.I.Call_PublicValue("charge_time");
  }
  /// <summary>
  /// Stores the max charge time. On Android it sends the app version and push id as private values,
  /// and the VALUE_SET reply continues; elsewhere it pops the submenu and requests event URLs
  /// directly.
  /// </summary>
  private void recived_chargeTime(object msg)
  {
    string charge_time = (msg as MSG_paser).NextTocken();
    AManager.GetManager().Userinfo.basic.MAX_CHARGETIME = int.Parse(charge_time);
    if (Application.platform == RuntimePlatform.Android)
    {
      string push_id = AManager.GetManager().gcmManager.GetRegister;
      Net_ST.I.Call_PrivateValSet("app_ver|" + Application.version + "|push_id|" + push_id);
    }
    else
    {
      AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
      FullScreenAd_Manager.instance.RequestEventURLs(Next_Scene);
    }
  }
  /// <summary>
  /// A set target goes to the castle scene. With None, a castle save point is pushed and the
  /// prologue runs in the field scene, with language-specific dialogue, e.g. English gives
  /// "Story_prologue_english".
  /// </summary>
  void Next_Scene()
  {
    if (AManager.GetManager().Userinfo.basic.target != ENUM_GROUP.TargetsName.None)
    { // 캐릭터 몸매 정보가 없다면 프롤로그를 실행한다.
      AManager.GetManager().StartCoroutine("SwitchScene", ENUM_GROUP.SCENE_NAME.CATSLE);
    }
    else
    {
      AManager.GetManager().SceneStack.Push(new SavePoint(ENUM_GROUP.SCENE_NAME.CATSLE));
      AManager.GetManager().scenarioCommand = "StCmd_prologue";

      string lang = GameManager.Instance.selectLang.ToString().ToLower();
      AManager.GetManager().scenarioDialogue = "Story_prologue_" + lang;
      AManager.GetManager().StartCoroutine("SwitchScene", ENUM_GROUP.SCENE_NAME.FIELD);
    }
  }
  /// <summary>
  /// Each comma-separated entry is passed to set_Init as an int, so an empty string throws at
  /// int.Parse.
  /// </summary>
  private void recived_normal(string _normals)
  {
    var normals = _normals.Split(',');
    for (int i = 0; i < normals.Length; i++)
    {
      AManager.GetManager().Userinfo.normalitems.set_Init(int.Parse(normals[i]));
    }
  }

  /// <summary>
  /// Destroys only this component, not its GameObject.
  /// </summary>
  public void Release()
  {
    GameObject.Destroy(this);
  }
}
