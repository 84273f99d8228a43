/*
 * Plays a promotional video when the scene starts and leads into the prologue when it is closed.
 * Start waits until the end of the first frame and, if an AManager exists, ends the loading screen
 * and stops background music before playing mediaCtrl. onClicked_Closed sets the prologue command
 * and a dialogue name for the selected language on AManager, then starts its SwitchScene coroutine
 * for the field scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Promotion_Manager : MonoBehaviour
{
    public static Promotion_Manager Instance = null;
    public MediaPlayerCtrl mediaCtrl;

    public GameObject msg;

    void Awake()
    {
        Instance = this;

        msg.SetActive(false);
    }

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        if (AManager.GetManager() != null)
        {
            ScreenManager.Instance.EndLoading();
            StartCoroutine(AManager.GetManager().soundManager.StopBGM());
        }

        mediaCtrl.Play();
    }

    public void onClicked_Closed()
    {
        Debug.logger.Log("onClicked_Closed");
        try
        {
            AManager.GetManager().scenarioCommand = "StCmd_prologue";

            string language = GameManager.Instance.selectLang.ToString().ToLower();

            // For example, SystemLanguage.Korean gives Story_prologue_korean.
            AManager.GetManager().scenarioDialogue = "Story_prologue_" + language;

            AManager.GetManager().StartCoroutine("SwitchScene", ENUM_GROUP.SCENE_NAME.FIELD);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
        }
    }
    #region release

    void OnDestory() {
        mediaCtrl = null;
        Instance = null;

        Destroy(this);
        Destroy(gameObject);
    }
    #endregion
}
