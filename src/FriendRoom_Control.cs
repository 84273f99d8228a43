/*
 * Root of the friend-room panel, reached through the static instacne. Awake publishes the
 * instance, attaches a FriendRoom_Model to the "Model" child and finds FriendRoom_UI. Open pushes
 * VISITROOM onto the current scene's stack and runs the model's open. Closed shows a loading icon,
 * releases the Live2D avatar, runs the model's close and then Release.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FriendRoom_Control : MonoBehaviour
{
    /// <summary>
    /// While this is non-null, BBS_Control.RndFriendRoom will not create another room.
    /// </summary>
    public static FriendRoom_Control instacne { get; set; } //싱글톤 객체
    public FriendRoom_Model MODEL { get; set; }
    public FriendRoom_UI UI { get; set; }
    public Friends_BasicInfo friendInfo { get; set; }
    public string BeautyList { get; set; }


    public ENUM_GROUP.TargetsName thisTarget;

    #region MonoBehaviour
    void Awake()
    {
        instacne = this;
        MODEL = transform.FindChild("Model").gameObject.AddComponent<FriendRoom_Model>();
        UI = this.transform.FindChild("UI").gameObject.GetComponent<FriendRoom_UI>();
    }
    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, gameObject.name + "/FriendRoom_Control");
        // The room is placed at z = -100 in the parent's local space.
        transform.localPosition = VVector3.GetVector3(0, 0, -100);
    }
    #endregion

    //여는 코루틴
    public IEnumerator Open()
    {
        Debug.logger.Log("Open");
        // Peek takes the current scene entry without removing it, and VISITROOM is pushed onto
        // that entry's own stack.
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.VISITROOM);
        yield return StartCoroutine(MODEL.Open());
    }
    /// <summary>
    /// 라이브 아바타를 불러옴.
    /// </summary>
    public IEnumerator LoadAvatar()
    {
        // The avatar is loaded only if none exists yet. Either way, the friend's parts are then
        // applied to it.
        if(Live2d_Manager.instance.Live2dAvatar == null){
            Live2d_Manager.instance.Live2d_LoadAvatar();
        }//로드된 아바타가 없으면 로드부터
            // This needs friendInfo, which recived_Data assigns before starting this coroutine.
            Live2d_Manager.instance.load_friendData(friendInfo.partslist);
        Live2d_Manager.instance.Live2dAvatar.transform.localPosition = VVector3.GetVector3(-166, 110, 0);
        yield return null;
    }
    /// <summary>
    /// 닫는 코루틴
    /// </summary>
    public IEnumerator Closed()
    {
        Debug.LogWarning("=====================친구방을 나갑니다.======================");
        AManager.instance.cameraColliderDelay(0.5f);
        ScreenManager.Instance.StartLoading(E_LOADING._ICON);
        Live2d_Manager.instance.Release();
        yield return StartCoroutine(MODEL.Closed());
        // A longer 1.5 s delay follows the close animation, before the loading icon is removed.
        AManager.instance.cameraColliderDelay(1.5f);
        ScreenManager.Instance.EndLoading();
        Release();
    }

    #region 객체 메모리 해제.
    /// <summary>
    /// Clears the singleton first, then releases the model and UI and destroys the room. Calling it
    /// twice would throw, because MODEL is already null.
    /// </summary>
    public void Release()
    {
        instacne = null;
        MODEL.Release();
        MODEL = null;
        UI.Release();
        UI = null;
        Destroy(this);
        Destroy(gameObject);
    }
    #endregion
}
