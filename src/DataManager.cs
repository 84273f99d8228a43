/*
 * Holds a scene-wide singleton that loads the common text table for the selected language into
 * AManager.commonText and, on request, rebuilds the mission checklist for the current target.
 * Awake publishes Instance, and Start calls Init, which creates fresh DataAsset and DataTarget
 * holders and then starts the text load. The table is read from Resources as encrypted bytes,
 * decrypted with GameManager's key and parsed as JSON. SetMission reads and writes AManager's
 * shared mission data and keeps the serialized result in sendMsg for other code to pick up.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System;
using DocsPin;

public class DataManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so other components can reach it from their own Start, but asset and
    /// target stay null until this object's Start has run Init.
    /// </summary>
    public static DataManager Instance;

    public DataAsset asset;
    public DataTarget target;

    /// <summary>
    /// Holds the JSON produced by the most recent SetMission call; nothing in this class reads it
    /// back.
    /// </summary>
    public string sendMsg;

    void Awake()
    {
        // The last DataManager to wake overwrites Instance; no duplicate check is made.
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, this.name);
        Init();
    }
     
    // Update is called once per frame
    void Update()
    {
    }

    void Init()
    {
        // Each Init replaces both holders with new instances, dropping whatever they held before.
        asset = new DataAsset();
        target = new DataTarget();

        SetCommonText();
    }

    public void SetCommonText()
    {
        // Unity runs a coroutine up to its first yield inside StartCoroutine, so
        // AManager.commonText is already replaced when this call returns; only the end-of-frame
        // wait is deferred.
        StartCoroutine(SettingCommonTex());
    }

    IEnumerator SettingCommonTex()
    {
        string path = "Text/Base/";
        string fileName = string.Empty;
        // Only Korean and Chinese select a named table here; the default branch leaves fileName as
        // initialised above.
        switch (GameManager.Instance.selectLang)
        {
            case SystemLanguage.Korean:
                fileName = "commonText_korean";
                break;

            case SystemLanguage.Chinese:
                fileName = "commonText_chinese";
                break;

            default:
                break;
        }

        // The asset has to exist at this path, since txt is dereferenced directly below without a
        // check.
        UnityEngine.Object objtext = Resources.Load<TextAsset>(path + fileName);
        TextAsset txt = objtext as TextAsset;

        // The stored bytes are encrypted; esCrypto.decrypt with the key from GameManager turns
        // them into the JSON text parsed next.
        string dectrypted = (esLibs.esCrypto.decrypt(txt.bytes, GameManager.Instance.GetCryptoKey()));
        // Replaces AManager.commonText wholesale rather than merging, so keys missing from the new
        // table are no longer available.
        AManager.commonText = JObject.Parse(dectrypted);

        yield return new WaitForEndOfFrame();
    }

    public void SetMission()
    {
        Debug.logger.Log(AManager.instance.basic.target);

        // For a target outside the four cases below, check keeps the entry read here, so the
        // write-back at the end stores it unchanged.
        UserInfomation_Mission.CheckMission check = AManager.GetManager().Userinfo.mission.CheckList[AManager.instance.basic.target];
        // Jang and Phil receive identical lists; Im uses the same numbers with Intelligence listed
        // before Stately, and Ban uses Loveliness and Charm instead.
        switch (AManager.instance.basic.target)
        {
            case ENUM_GROUP.TargetsName.Jang:
                List<UserInfomation_Mission.MissionInfo> missions = new List<UserInfomation_Mission.MissionInfo>();
                missions.Add(new UserInfomation_Mission.MissionInfo(4, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Stately }, new int[] { 150 }));
                missions.Add(new UserInfomation_Mission.MissionInfo(8, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Stately, ENUM_GROUP.USERSTATE.Intelligence }, new int[] { 300, 250 }));

                missions.Add(new UserInfomation_Mission.MissionInfo(10, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Stately, ENUM_GROUP.USERSTATE.Intelligence }, new int[] { 300, 250 }));
                missions.Add(new UserInfomation_Mission.MissionInfo(12, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Stately, ENUM_GROUP.USERSTATE.Intelligence }, new int[] { 300, 250 }));

                List<UserInfomation_Mission.StyleInfo> styles = new List<UserInfomation_Mission.StyleInfo>();
                // getStat is called once per style entry, so each StyleInfo gets the result of its
                // own call.
                styles.Add(new UserInfomation_Mission.StyleInfo(3, AManager.GetManager().Userinfo.mission.getStat()));
                styles.Add(new UserInfomation_Mission.StyleInfo(6, AManager.GetManager().Userinfo.mission.getStat()));
                // A new CheckMission replaces the fetched one, discarding any state it held for
                // this target.
                check = new UserInfomation_Mission.CheckMission(missions, styles);
                break;

            case ENUM_GROUP.TargetsName.Phil:
                missions = new List<UserInfomation_Mission.MissionInfo>();
                missions.Add(new UserInfomation_Mission.MissionInfo(4, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Stately }, new int[] { 150 }));
                missions.Add(new UserInfomation_Mission.MissionInfo(8, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Stately, ENUM_GROUP.USERSTATE.Intelligence }, new int[] { 300, 250 }));

                missions.Add(new UserInfomation_Mission.MissionInfo(10, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Stately, ENUM_GROUP.USERSTATE.Intelligence }, new int[] { 300, 250 }));
                missions.Add(new UserInfomation_Mission.MissionInfo(12, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Stately, ENUM_GROUP.USERSTATE.Intelligence }, new int[] { 300, 250 }));

                styles = new List<UserInfomation_Mission.StyleInfo>();
                styles.Add(new UserInfomation_Mission.StyleInfo(3, AManager.GetManager().Userinfo.mission.getStat()));
                styles.Add(new UserInfomation_Mission.StyleInfo(6, AManager.GetManager().Userinfo.mission.getStat()));
                check = new UserInfomation_Mission.CheckMission(missions, styles);
                break;

            case ENUM_GROUP.TargetsName.Im:
                missions = new List<UserInfomation_Mission.MissionInfo>();
                missions.Add(new UserInfomation_Mission.MissionInfo(4, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Intelligence }, new int[] { 150 }));
                missions.Add(new UserInfomation_Mission.MissionInfo(8, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Intelligence, ENUM_GROUP.USERSTATE.Stately }, new int[] { 300, 250 }));

                missions.Add(new UserInfomation_Mission.MissionInfo(10, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Intelligence, ENUM_GROUP.USERSTATE.Stately }, new int[] { 300, 250 }));
                missions.Add(new UserInfomation_Mission.MissionInfo(12, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Intelligence, ENUM_GROUP.USERSTATE.Stately }, new int[] { 300, 250 }));

                styles = new List<UserInfomation_Mission.StyleInfo>();
                styles.Add(new UserInfomation_Mission.StyleInfo(3, AManager.GetManager().Userinfo.mission.getStat()));
                styles.Add(new UserInfomation_Mission.StyleInfo(6, AManager.GetManager().Userinfo.mission.getStat()));
                check = new UserInfomation_Mission.CheckMission(missions, styles);
                break;

            case ENUM_GROUP.TargetsName.Ban:
                missions = new List<UserInfomation_Mission.MissionInfo>();
                missions.Add(new UserInfomation_Mission.MissionInfo(4, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Loveliness }, new int[] { 150 }));
                missions.Add(new UserInfomation_Mission.MissionInfo(8, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Loveliness, ENUM_GROUP.USERSTATE.Charm }, new int[] { 300, 250 }));

                missions.Add(new UserInfomation_Mission.MissionInfo(10, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Loveliness, ENUM_GROUP.USERSTATE.Charm }, new int[] { 300, 250 }));
                missions.Add(new UserInfomation_Mission.MissionInfo(12, new ENUM_GROUP.USERSTATE[] { ENUM_GROUP.USERSTATE.Loveliness, ENUM_GROUP.USERSTATE.Charm }, new int[] { 300, 250 }));

                styles = new List<UserInfomation_Mission.StyleInfo>();
                styles.Add(new UserInfomation_Mission.StyleInfo(3, AManager.GetManager().Userinfo.mission.getStat()));
                styles.Add(new UserInfomation_Mission.StyleInfo(6, AManager.GetManager().Userinfo.mission.getStat()));
                check = new UserInfomation_Mission.CheckMission(missions, styles);
                break;
        }

        // Stores the chosen check back under the same target key before the whole mission object
        // is serialized.
        AManager.GetManager().Userinfo.mission.CheckList[AManager.instance.basic.target] = check;

        // Serializes the complete mission object, with every target's entry, together with
        // AManager.MISSION_PATH; the returned JSON string is kept in sendMsg.
        string json = AManager.JsonSerialize<UserInfomation_Mission>(AManager.GetManager().Userinfo.mission, AManager.MISSION_PATH);
        sendMsg = json;
    }
}
