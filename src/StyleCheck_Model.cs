/*
 * Drives the style check mission. Open shows the icons of the equipped parts and loads the Live2D
 * avatar, while the view counts how many parts match the player's style. rqeust_Style then runs
 * two server writes in sequence: it removes the style mission and sends the mission data under
 * "mission", and its reply goes to recived_Style, which turns the match count into an affection
 * bonus, saves it under "cinema" and swaps the callback to recived_Lovly. That last handler
 * updates the chapter slot and starts startCheck, which shows the rating, closes this panel and
 * opens the style result panel with the affection value from before the bonus.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class StyleCheck_Model : MonoBehaviour_Event
{

    /// <summary>
    /// Swapped between recived_Style and recived_Lovly so one Event handler serves both server
    /// writes; recived_Lovly clears it.
    /// </summary>
    private delegate void delegatecallback(string msg);
    private delegatecallback CallBack;

    StyleCheck_UI UI { get { return StyleCheck_Manager.instance.UI; } }

    /// <summary>
    /// Affection value before the bonus was added; passed to the style result panel.
    /// </summary>
    int backuplovly;

    static Dictionary<string, int> sr;

    /// <summary>
    /// Unlike the mission check model, ARRAY_VALUE_SET replies are handled too; both pass the next
    /// token to the current callback.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string str = string.Empty;

        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_SET:
            case MSG_TYPE.ARRAY_VALUE_SET:
                str = ((MSG_paser)_msg).NextTocken();
                if (CallBack != null)
                    CallBack(str);
                break;


            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }

    /// <summary>
    /// 호감도를 서버로 전송한다. 
    /// </summary>
    public void rqeust_Style()
    {
        Debug.Log("스타일 체크 전송.");

        // The style mission for this chapter is removed before serializing, so the JSON sent
        // already counts it as done.
        AManager.GetManager().Userinfo.mission.remove_Style(StyleCheck_Manager.instance.thisStyle.chapt);

        var message = AManager.JsonSerialize<UserInfomation_Mission>(AManager.GetManager().Userinfo.mission);
        CallBack = null;
        CallBack = new delegatecallback(recived_Style);
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("mission", message);
    }

    private void recived_Style(string msg)
    {
        Debug.Log("스타일 체크데이터 변경 완." );

        Debug.Log("호감도 수치 변경 셋." );
        // Match count to bonus: 0 gives 0, 1 to 2 give 4, 3 to 4 give 9, 5 gives 15, and a count
        // above 5 adds nothing. Example: three matching parts add 9, so affection 20 becomes 29.
        var rightRate = UI.getRightParts();
        int addlovable = 0;

        if(rightRate == 0){
            addlovable = 0;
        }
        else if(rightRate<=2){
            addlovable = 4;
        }
        else if(rightRate <=4){
            addlovable = 9;
        }
        else if(rightRate ==5){
            addlovable = 15;
        }

        // The raised level is stored under the current target before Cinema_Serialize builds the
        // message from the user's cinema levels.
        var cinelevel = AManager.instance.targetLevel;

        backuplovly = cinelevel.lovly;
        cinelevel.lovly += addlovable;
        AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target] = cinelevel;
        var message = AManager.instance.Cinema_Serialize();
        Net_ST.I.Register(this);
        
        // The callback is set before the call is made, so the reply to the "cinema" write reaches
        // recived_Lovly.
        CallBack = null;
        CallBack = new delegatecallback(recived_Lovly);
        Net_ST.I.Call_PrivateValSet("cinema", message);
    }

    /// <summary>
    /// Clears the callback so later replies call nothing, marks the chapter's cinema slot, and
    /// starts the closing sequence.
    /// </summary>
    private void recived_Lovly(string msg)
    {
        Debug.Log("변경된 호감도 정보 셋.");
        CallBack = null;
        var chap = StyleCheck_Manager.instance.thisStyle.chapt;
        StoryMenu.instance.cinemaslot[chap].set_BookChange(chap, 1);
        StartCoroutine(startCheck());
    }

    /// <summary>
    /// Starts the rating reveal, waits 1.7 s, starts closing this panel without waiting, and loads
    /// the result panel, which receives the rank label and the pre-bonus affection.
    /// </summary>
    IEnumerator startCheck()
    {
        isRating(UI.getRightParts());
        yield return new WaitForSeconds(1.7f);
        StartCoroutine(StyleCheck_Manager.instance.Closed());
        yield return StartCoroutine(load_ResultPanel());
    }

    /// <summary>
    /// Reads the equipped parts for five positions in the order head, top, bottom, left hand, right
    /// hand, taking each icon name and style name. Head and hands may be absent and become empty
    /// strings; tops and bottoms are read without a key check, so both must be equipped.
    /// </summary>
    void set_Icons()
    {
        var head = AManager.GetManager().Userinfo.partsitems.GetPutOnParts.ContainsKey(ENUM_GROUP.ITEMTYPE.HAIRACCESSORY) ? AManager.GetManager().Userinfo.partsitems.GetPutOnParts[ENUM_GROUP.ITEMTYPE.HAIRACCESSORY].iconName : string.Empty;
        var top = AManager.GetManager().Userinfo.partsitems.GetPutOnParts[ENUM_GROUP.ITEMTYPE.TOPS].iconName;
        var bottom = AManager.GetManager().Userinfo.partsitems.GetPutOnParts[ENUM_GROUP.ITEMTYPE.BOTTOM].iconName;
        var left = AManager.GetManager().Userinfo.partsitems.GetPutOnParts.ContainsKey(ENUM_GROUP.ITEMTYPE.LEFT_HAND) ? AManager.GetManager().Userinfo.partsitems.GetPutOnParts[ENUM_GROUP.ITEMTYPE.LEFT_HAND].iconName : string.Empty;
        var right = AManager.GetManager().Userinfo.partsitems.GetPutOnParts.ContainsKey(ENUM_GROUP.ITEMTYPE.RIGHT_HAND) ? AManager.GetManager().Userinfo.partsitems.GetPutOnParts[ENUM_GROUP.ITEMTYPE.RIGHT_HAND].iconName : string.Empty;

        var h = AManager.GetManager().Userinfo.partsitems.GetPutOnParts.ContainsKey(ENUM_GROUP.ITEMTYPE.HAIRACCESSORY)?AManager.GetManager().Userinfo.partsitems.GetPutOnParts[ENUM_GROUP.ITEMTYPE.HAIRACCESSORY].Style.itemstyle.ToString():string.Empty;
        var t = AManager.GetManager().Userinfo.partsitems.GetPutOnParts[ENUM_GROUP.ITEMTYPE.TOPS].Style.itemstyle.ToString();
        var b = AManager.GetManager().Userinfo.partsitems.GetPutOnParts[ENUM_GROUP.ITEMTYPE.BOTTOM].Style.itemstyle.ToString();
        var l = AManager.GetManager().Userinfo.partsitems.GetPutOnParts.ContainsKey(ENUM_GROUP.ITEMTYPE.LEFT_HAND)?AManager.GetManager().Userinfo.partsitems.GetPutOnParts[ENUM_GROUP.ITEMTYPE.LEFT_HAND].Style.itemstyle.ToString():string.Empty;
        var r = AManager.GetManager().Userinfo.partsitems.GetPutOnParts.ContainsKey(ENUM_GROUP.ITEMTYPE.RIGHT_HAND)?AManager.GetManager().Userinfo.partsitems.GetPutOnParts[ENUM_GROUP.ITEMTYPE.RIGHT_HAND].Style.itemstyle.ToString():string.Empty;




        var spriteNames = new string[] { head, top, bottom, left, right };
        var txts = new string[] { h, t, b, l, r };

        // checktxts keeps the raw style names for matching against the player's style, while txts
        // is replaced by display text for the five known styles; other names stay as they are, and
        // an empty name matches no case.
        var checktxts = new string[txts.Length];
        for (int i = 0; i < txts.Length; i++)
        {
            checktxts[i] = txts[i];
            switch (txts[i].ToLower())
            {
                case "normal":
                    txts[i] = AManager.instance.get_CommonText(32);
                    break;
                case "casual":
                    txts[i] = AManager.instance.get_CommonText(33);
                    break;
                case "feminine":
                    txts[i] = AManager.instance.get_CommonText(34);
                    break;
                case "classic":
                    txts[i] = AManager.instance.get_CommonText(35);
                    break;
                case "sexy":
                    txts[i] = AManager.instance.get_CommonText(36);
                    break;
            }
        }

        UI.set_Icons(ref spriteNames, ref txts, checktxts);
    }

    public void set_Style(ENUM_GROUP.PARTS_STYLE style)
    {
        UI.set_Style(ref style);
    }

    /// <summary>
    /// Icons are set, and matches counted, before the panel animates in; the Live2D avatar is
    /// loaded only after uiOpen ends, about 0.53 s, and placed at (-330, 96) with scale 190.
    /// </summary>
    public IEnumerator Open()
    {
        set_Icons();
        yield return StartCoroutine(UI.uiOpen());
        Live2d_Manager.instance.Live2d_LoadAvatar();
        Live2d_Manager.instance.load_SaveData();
            Live2d_Manager.instance.Live2dAvatar.transform.localPosition = VVector3.GetVector3(-330, 96, 0);
            Live2d_Manager.instance.Live2dAvatar.transform.localScale = VVector3.GetVector3(190, 190, 0);
    }

    /// <summary>
    /// Same thresholds as the bonus in recived_Style: 0 gives C, 1 to 2 give B, 3 to 4 give A, 5
    /// gives S, and counts above 5 start no rating.
    /// </summary>
    public void isRating(int cnt)
    {
        if (cnt == 0)
        {
            StartCoroutine(UI.set_Rating("C"));
        }
        else if (cnt <= 2)
        {
            StartCoroutine(UI.set_Rating("B"));

        }
        else if (cnt <= 4)
        {
            StartCoroutine(UI.set_Rating("A"));

        }
        else if (cnt == 5)
        {
            StartCoroutine(UI.set_Rating("S"));

        }
    }

    /// <summary>
    /// Adds the Style Result Panel under this object's root, then passes the rank label and
    /// pre-bonus affection to it through its singleton after waiting to the end of the frame.
    /// </summary>
    public IEnumerator load_ResultPanel()
    {
        GameObject o = Resources.Load<GameObject>("Prefabs/Panel/Style Result Panel");
        NGUITools.AddChild(transform.root.gameObject, o);
        Resources.UnloadUnusedAssets();
        AManager.GetManager().SceneStack.Peek().Pop();//스택 중복 방지   

        yield return new WaitForEndOfFrame();
        StyleResult_Manager.instance.StartCoroutine(StyleResult_Manager.instance.set_Rank(UI.rank, backuplovly));
    }

    /// <summary>
    /// Releases the Live2D manager when one exists before animating out.
    /// </summary>
    public IEnumerator Closed()
    {
        if (Live2d_Manager.instance != null)
        {
            Live2d_Manager.instance.Release();
        }
        yield return StartCoroutine(UI.uiClosed());
    }
    /// <summary>
    /// Only hides the avatar instead of releasing Live2D, and also releases this component after
    /// the close animation.
    /// </summary>
    public IEnumerator quickClosed()
    {
        Live2d_Manager.instance.Live2dAvatar.gameObject.SetActive(false);
        yield return StartCoroutine(UI.uiClosed());
        Release();
    }

    public void Release()
    {
        Destroy(this);
    }
}
