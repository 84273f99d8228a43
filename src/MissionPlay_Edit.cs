/*
 * Rebuilds the mission checklist for the current target and saves the full mission data to the
 * server. Server_Save starts from the stored checklist and replaces it with a fixed table when the
 * target is one of four names. It then writes the checklist back, serializes it and sends it under
 * the "mission" key. Event treats only an ARRAY_VALUE_SET reply as a successful save.
 */
using UnityEngine;
using System.Collections.Generic;

using MiniJSON;   

public class MissionPlay_Edit : MonoBehaviour_Event
{
    /// <summary>
    /// Holds the checklist last built by Server_Save; being public, it stays visible on the
    /// component after a save.
    /// </summary>
    public UserInfomation_Mission.CheckMission CheckList;
    /// <summary>
    /// Any reply other than ARRAY_VALUE_SET, including a plain VALUE_SET, is passed to AManager's
    /// error handler rather than logged as a save.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string s_code = string.Empty;

        switch (_msg_type)
        {
            case MSG_TYPE.ARRAY_VALUE_SET:
                Debug.LogWarning("정상적으로 세이브 되었습니다.");
                break;
            
            default:
                AManager.instance.Server_ErrorMsg( _msg_type, _msg );
                break;
        }
    }
    public void Server_Save()    //세이브
    {

        
            // Reading the stored checklist first makes it the fallback: for a target outside the
            // four cases below, the same object is written back unchanged and is still serialized
            // and sent.
            CheckList = AManager.GetManager().Userinfo.mission.CheckList[AManager.instance.basic.target];
            // All four tables share one shape: four MissionInfo entries with first arguments 4, 8,
            // 10 and 12, where the first names one stat with a value of 150 and the other three
            // name two stats with 300 and 250 paired by position, plus two StyleInfo entries with
            // 3 and 6. getStat is called once per StyleInfo, so each entry gets the result of its
            // own call.
            switch(AManager.instance.basic.target)
            {
                case ENUM_GROUP.TargetsName.Jang:
                    // Jang's table uses Stately as the main stat, so for example the entry with 8
                    // pairs Stately with 300 and Intelligence with 250.
                    CheckList = new UserInfomation_Mission.CheckMission(
                     new List<UserInfomation_Mission.MissionInfo>() { 
                                                                       new UserInfomation_Mission.MissionInfo(4,
                                                                                    new ENUM_GROUP.USERSTATE[1]{ENUM_GROUP.USERSTATE.Stately},
                                                                                    new int[1]{150}),
                                                                        new UserInfomation_Mission.MissionInfo(8,
                                                                                    new ENUM_GROUP.USERSTATE[2]{ENUM_GROUP.USERSTATE.Stately, ENUM_GROUP.USERSTATE.Intelligence}, 
                                                                                    new int[2]{300, 250}),
                                                                        new UserInfomation_Mission.MissionInfo(10,
                                                                                    new ENUM_GROUP.USERSTATE[2]{ENUM_GROUP.USERSTATE.Stately, ENUM_GROUP.USERSTATE.Intelligence}, 
                                                                                    new int[2]{300, 250}),
                                                                        new UserInfomation_Mission.MissionInfo(12,
                                                                                    new ENUM_GROUP.USERSTATE[2]{ENUM_GROUP.USERSTATE.Stately, ENUM_GROUP.USERSTATE.Intelligence}, 
                                                                                    new int[2]{300, 250})},
                     new List<UserInfomation_Mission.StyleInfo>() { new UserInfomation_Mission.StyleInfo(3, AManager.GetManager().Userinfo.mission.getStat()),
                                                                        new UserInfomation_Mission.StyleInfo(6, AManager.GetManager().Userinfo.mission.getStat())});
                    break;

                // Phil's table matches Jang's entry for entry, but each case builds its own lists,
                // so editing one table leaves the other as it is.
                case ENUM_GROUP.TargetsName.Phil:
                    CheckList = new UserInfomation_Mission.CheckMission(
                     new List<UserInfomation_Mission.MissionInfo>() { 
                                                                       new UserInfomation_Mission.MissionInfo(4,
                                                                                    new ENUM_GROUP.USERSTATE[1]{ENUM_GROUP.USERSTATE.Stately},
                                                                                    new int[1]{150}),
                                                                        new UserInfomation_Mission.MissionInfo(8,
                                                                                    new ENUM_GROUP.USERSTATE[2]{ENUM_GROUP.USERSTATE.Stately, ENUM_GROUP.USERSTATE.Intelligence}, 
                                                                                    new int[2]{300, 250}),
                                                                        new UserInfomation_Mission.MissionInfo(10,
                                                                                    new ENUM_GROUP.USERSTATE[2]{ENUM_GROUP.USERSTATE.Stately, ENUM_GROUP.USERSTATE.Intelligence}, 
                                                                                    new int[2]{300, 250}),
                                                                        new UserInfomation_Mission.MissionInfo(12,
                                                                                    new ENUM_GROUP.USERSTATE[2]{ENUM_GROUP.USERSTATE.Stately, ENUM_GROUP.USERSTATE.Intelligence}, 
                                                                                    new int[2]{300, 250})},
                     new List<UserInfomation_Mission.StyleInfo>() { new UserInfomation_Mission.StyleInfo(3, AManager.GetManager().Userinfo.mission.getStat()),
                                                                        new UserInfomation_Mission.StyleInfo(6, AManager.GetManager().Userinfo.mission.getStat())});
                    break;
                // Im swaps the stat order used by Jang and Phil, so Intelligence carries 150 or
                // 300 and Stately carries 250.
                case ENUM_GROUP.TargetsName.Im:
                    CheckList = new UserInfomation_Mission.CheckMission(
                     new List<UserInfomation_Mission.MissionInfo>() { 
                                                                       new UserInfomation_Mission.MissionInfo(4,
                                                                                    new ENUM_GROUP.USERSTATE[1]{ENUM_GROUP.USERSTATE.Intelligence},
                                                                                    new int[1]{150}),
                                                                        new UserInfomation_Mission.MissionInfo(8,
                                                                                    new ENUM_GROUP.USERSTATE[2]{ENUM_GROUP.USERSTATE.Intelligence, ENUM_GROUP.USERSTATE.Stately}, 
                                                                                    new int[2]{300, 250}),
                                                                        new UserInfomation_Mission.MissionInfo(10,
                                                                                    new ENUM_GROUP.USERSTATE[2]{ENUM_GROUP.USERSTATE.Intelligence, ENUM_GROUP.USERSTATE.Stately}, 
                                                                                    new int[2]{300, 250}),
                                                                        new UserInfomation_Mission.MissionInfo(12,
                                                                                    new ENUM_GROUP.USERSTATE[2]{ENUM_GROUP.USERSTATE.Intelligence, ENUM_GROUP.USERSTATE.Stately}, 
                                                                                    new int[2]{300, 250})},
                     new List<UserInfomation_Mission.StyleInfo>() { new UserInfomation_Mission.StyleInfo(3, AManager.GetManager().Userinfo.mission.getStat()),
                                                                        new UserInfomation_Mission.StyleInfo(6, AManager.GetManager().Userinfo.mission.getStat())});
                    break;

                // Ban uses Loveliness as the main stat and Charm as the second, with the same
                // values 150, 300 and 250.
                case ENUM_GROUP.TargetsName.Ban:
                    CheckList = new UserInfomation_Mission.CheckMission(
                     new List<UserInfomation_Mission.MissionInfo>() { 
                                                                       new UserInfomation_Mission.MissionInfo(4,
                                                                                    new ENUM_GROUP.USERSTATE[1]{ENUM_GROUP.USERSTATE.Loveliness},
                                                                                    new int[1]{150}),
                                                                        new UserInfomation_Mission.MissionInfo(8,
                                                                                    new ENUM_GROUP.USERSTATE[2]{ENUM_GROUP.USERSTATE.Loveliness, ENUM_GROUP.USERSTATE.Charm}, 
                                                                                    new int[2]{300, 250}),
                                                                        new UserInfomation_Mission.MissionInfo(10,
                                                                                    new ENUM_GROUP.USERSTATE[2]{ENUM_GROUP.USERSTATE.Loveliness, ENUM_GROUP.USERSTATE.Charm}, 
                                                                                    new int[2]{300, 250}),
                                                                        new UserInfomation_Mission.MissionInfo(12,
                                                                                    new ENUM_GROUP.USERSTATE[2]{ENUM_GROUP.USERSTATE.Loveliness, ENUM_GROUP.USERSTATE.Charm}, 
                                                                                    new int[2]{300, 250})},
                     new List<UserInfomation_Mission.StyleInfo>() { new UserInfomation_Mission.StyleInfo(3, AManager.GetManager().Userinfo.mission.getStat()),
                                                                        new UserInfomation_Mission.StyleInfo(6, AManager.GetManager().Userinfo.mission.getStat())});
                    break;
            }
            // Storing under the same target key replaces that target's previous checklist, and the
            // serialized text covers the mission data of every target, not just this one.
            AManager.GetManager().Userinfo.mission.CheckList[AManager.instance.basic.target] = CheckList;
            // JsonSerialize receives MISSION_PATH along with the mission object; the string it
            // returns is what gets sent.
            string data = AManager.JsonSerialize<UserInfomation_Mission>(AManager.GetManager().Userinfo.mission, AManager.MISSION_PATH);

        // The component registers itself with Net_ST just before the call that sends the data.
        Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("mission", data);
    }
}
