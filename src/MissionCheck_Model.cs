/*
 * Runs the stat check for a chapter mission. setChapter records the chapter, writes each required
 * stat value into the matching check slot and renders it, then starts a coroutine chain that
 * renders current values, has each slot compare, and tells the UI whether all slots passed.
 * setNowStat, run from Open, feeds the slots the base stats plus the bonuses of equipped parts.
 * When the player confirms, request_Mission removes the chapter from the user's mission data,
 * serializes it and sends it under the "mission" key. The VALUE_SET reply comes back through
 * Event, which forwards its next token to the stored callback, recived_Mission.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MissionCheck_Model : MonoBehaviour_Event
{
    /// <summary>
    /// Holds the handler for the next server reply; Event calls it with the first token of a
    /// VALUE_SET message and skips the call while it is null.
    /// </summary>
    private delegate void delegatecallback(string msg);
    private delegatecallback CallBack;
    /// <summary>
    /// JSON of the mission data as request_Mission sent it, kept after the call.
    /// </summary>
    public string backupMission;

    private MissionCheck_Manager instance { get { return MissionCheck_Manager.instance; } }
    private MissionCheck_UI UI { get { return MissionCheck_Manager.instance.UI; } }
    /// <summary>
    /// Chapter set by setChapter; request_Mission and recived_Mission both read it, so setChapter
    /// must run first or chapter 0 is used.
    /// </summary>
    int thisChapter; 

    /// <summary>
    /// Server replies arrive here once Net_ST.I.Register(this) has run. Only VALUE_SET is handled,
    /// by passing the next token of the parsed message to CallBack; every other type goes to
    /// Server_ErrorMsg.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string str = string.Empty;
        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_SET:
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
    /// Reply handler installed by request_Mission: marks this chapter's cinema slot, starts loading
    /// the result panel, then pops the current submenu.
    /// </summary>
    public void recived_Mission(string msg)
    {
        Debug.Log("========= 미션 정보를 정상적으로 갱신하였습니다. ============");

        StoryMenu.instance.cinemaslot[thisChapter].set_BookChange(thisChapter, 1);
        StartCoroutine(load_ResultPanel());
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }
    /// <summary>
    /// 유저 인포에 완료된 미션을 저장한다. 
    /// </summary>
    public void request_Mission()
    {
        Debug.Log("완료 미션 : " + thisChapter);

        // The callback is replaced before registering and calling, so the reply to this request
        // reaches recived_Mission and not an earlier handler.
        CallBack = null;
        CallBack = new delegatecallback(recived_Mission);
        Net_ST.I.Register(this);
        // The chapter is removed from the local mission data before serializing, so the JSON sent
        // already counts it as completed.
        AManager.GetManager().Userinfo.mission.remove_Mission(thisChapter);

        backupMission = AManager.JsonSerialize<UserInfomation_Mission>(AManager.GetManager().Userinfo.mission);

        // The reply to this call comes back through Event.
        Net_ST.I.Call_PrivateValSet("mission", backupMission);
    }


    /// <summary>
    /// Fills the four check slots with current values: first base values StatValue[0] to [3], then
    /// one more set_Now per equipped part, on the slot indexed by that part's UserState.
    /// </summary>
    void setNowStat()
    {
        UI.checkslots[0].set_Now(AManager.instance.basic.StatValue[0]);
        UI.checkslots[1].set_Now(AManager.instance.basic.StatValue[1]);
        UI.checkslots[2].set_Now(AManager.instance.basic.StatValue[2]);
        UI.checkslots[3].set_Now(AManager.instance.basic.StatValue[3]);

        // Without an equipped-part list only the base values are set. addValue is a string read
        // with int.Parse, so a non-numeric value throws.
        if (AManager.instance.partsitem.MyPutOnParts != null)
        {
            PartsSlotInfo part;
            for (int i = 0; i < AManager.instance.partsitem.MyPutOnParts.Count; i++)
            {
                part = AManager.instance.Get_Parts(AManager.instance.partsitem.MyPutOnParts[i]);
                // set_Now adds to the slot's shown value, so each equipped part's bonus is added
                // to the base value of its stat.
                UI.checkslots[(int)part.AddValue.UserState].set_Now(int.Parse(part.AddValue.addValue));
            }
        }
    }

    /// <summary>
    /// Looks up the mission for chapt and sets a needed value only on the slots its stat types
    /// name; stattype[i] pairs with needvalue[i]. Then every slot renders its needed value and the
    /// delayed check chain starts.
    /// </summary>
    public void setChapter(int chapt)
    {
        AManager.instance.cameraColliderDelay(2);
        thisChapter = chapt;

        UserInfomation_Mission.MissionInfo mis = AManager.instance.getMission.missionList.Find(n => n.chapt == chapt);

        for (int i = 0; i < mis.stattype.Length; i++)
        {
            UI.checkslots[(int)mis.stattype[i]].set_Need(mis.needvalue[i]);
        }

        for (int i = 0; i < UI.checkslots.Length; i++)
        {
            UI.checkslots[i].render_NeedValue();
        }

        StartCoroutine(render_nowValue());
    }

    /// <summary>
    /// After 0.5 s every slot shows its current value, then check_value and result_slots run in
    /// that order, each waited for, so the result is read only after every slot has checked. The
    /// buttons appear about one second after setChapter.
    /// </summary>
    IEnumerator render_nowValue()
    {
        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < UI.checkslots.Length; i++)
        {
            UI.checkslots[i].render_NowValue();
        }

        yield return StartCoroutine(check_value());
        yield return StartCoroutine(result_slots());
    }

    IEnumerator check_value()
    {
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < UI.checkslots.Length; i++)
        {
            UI.checkslots[i].check_Value();
        }
    }

    /// <summary>
    /// Stops at the first slot whose isTrue is false and reports failure; only when all slots pass
    /// is success reported. Example: pass, pass, fail, pass gives set_isCheck(false).
    /// </summary>
    IEnumerator result_slots()
    {
        for (int i = 0; i < UI.checkslots.Length; i++)
        {
            if (UI.checkslots[i].isTrue.Equals(false))
            {
                UI.set_isCheck(false);
                yield break;
            }
        }

        UI.set_isCheck(true);
        yield break;
    }



    /// <summary>
    /// Current stats are loaded into the slots before the panel animates in.
    /// </summary>
    public IEnumerator Open()
    {
        setNowStat();
        yield return StartCoroutine(UI.uiOpen());
    }
    public IEnumerator Closed()
    {
        yield return StartCoroutine(UI.uiClosed());
    }

    /// <summary>
    /// Adds the Mission Result Panel prefab as a child of this object's root, then unloads assets
    /// no longer referenced.
    /// </summary>
    public IEnumerator load_ResultPanel()
    {
        GameObject o = Resources.Load<GameObject>("Prefabs/Panel/Mission Result Panel");
        NGUITools.AddChild(transform.root.gameObject, o);
        Resources.UnloadUnusedAssets();
        yield return null;
    }

    /// <summary>
    /// Destroys only this component, not its GameObject.
    /// </summary>
    public void Release()
    {
        Destroy(this);
    }
}
