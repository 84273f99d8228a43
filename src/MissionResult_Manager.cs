/*
 * Coordinates the mission result panel. Awake registers the singleton and adds the model and view
 * components to the "Model" and "UI" children. Start pushes the result submenu onto the current
 * scene stack, picks a message for the current target, waits for the character texture and message
 * to be set, and only then opens the panel. Closed waits for the close animation and one frame
 * before Release tears down both components and the whole object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MissionResult_Manager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in Release; the model and view reach each other through it, so
    /// their UI and MODEL properties only work while it is set.
    /// </summary>
    public static MissionResult_Manager instance;
    public MissionResult_Model MODEL { get; set; }
    public MissionResult_UI UI { get; set; }

    void Awake()
    {
        instance = this;
        MODEL = transform.FindChild("Model").gameObject.AddComponent<MissionResult_Model>();
        UI = transform.FindChild("UI").gameObject.AddComponent<MissionResult_UI>();
    }

    IEnumerator Start()
    {
        transform.localPosition = VVector3.GetVector3(0, 0, -100);

        if (AManager.GetManager() != null)
            AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.MISSIONCHECK_RESULT);

        var ment = string.Empty;
        // Each of the four targets maps to its own common-text entry; any other target leaves the
        // message empty.
        switch (AManager.instance.basic.target)
        {
            case ENUM_GROUP.TargetsName.Jang:
                ment = AManager.instance.get_CommonText(165);
                break;

            case ENUM_GROUP.TargetsName.Phil:
                ment = AManager.instance.get_CommonText(166);
                break;

            case ENUM_GROUP.TargetsName.Im:
                ment = AManager.instance.get_CommonText(167);
                break;

            case ENUM_GROUP.TargetsName.Ban:
                ment = AManager.instance.get_CommonText(168);
                break;
        }


        // Open starts only after set_Data finishes, so the texture and label are in place before
        // the panel animates in.
        yield return StartCoroutine(
            set_Data(
                    AManager.instance.basic.target, ment,
                GOOD_FEELING.GOOD_FEELING__ANI_PERFECT_0,
                GOOD_FEELING.GOOD_FEELING__ANI_PERFECT_1,
                0.3f
                )
            );
        StartCoroutine(Open());
    }

    public IEnumerator set_Data(
        ENUM_GROUP.TargetsName _name,
        string _msg,
        GOOD_FEELING startid, GOOD_FEELING loopid, float _value
        )
    {
        yield return StartCoroutine(MODEL.set_loadCharacter(_name));
        MODEL.set_MsgLabel(_msg);
    }

    public IEnumerator Open()
    {
        yield return StartCoroutine(MODEL.Open());
        yield return new WaitForEndOfFrame();
    }
    public IEnumerator Closed()
    {
        yield return StartCoroutine(MODEL.Closed());

        yield return new WaitForEndOfFrame();
        Release();
    }
    /// <summary>
    /// Clears the singleton first, releases model and view, then destroys this component and its
    /// GameObject.
    /// </summary>
    public void Release()
    {
        instance = null;
        MODEL.Release();
        MODEL = null;
        UI.Release();
        UI = null;
        Destroy(this);
        Destroy(this.gameObject);
    }
}
