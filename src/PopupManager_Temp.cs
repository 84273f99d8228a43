/*
 * Shows one modal popup at a time from a prefab, laying out its buttons and texts by popup type
 * and wiring the supplied callbacks. AddPopup replaces any current popup, pushes a POPUP entry
 * onto the manager's scene stack and fades the new popup in. The popup field and PopupStack
 * together track the single live popup, and Close destroys it after a short delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupManager_Temp : MonoBehaviour
{
    public GameObject popup;
    public Stack<GameObject> PopupStack;

    UIPanel p;
    GameObject partioneLine;

    /// <summary>
    /// Backing store for the singleton; Awake sets it and OnDestroy clears it.
    /// </summary>
    static PopupManager_Temp s_Instance
    {
        get;
        set;
    }
    public static PopupManager_Temp instance
    {
        // Falls back to any PopupManager_Temp in the scene and, failing that, creates a new
        // GameObject holding one; the slash is part of the object's name, not a hierarchy path.
        get
        {
            if (s_Instance == null)
                s_Instance = FindObjectOfType(typeof(PopupManager_Temp)) as PopupManager_Temp;
            if (s_Instance == null)
            {
                GameObject go = new GameObject("GameManager/PopupManager");
                s_Instance = go.AddComponent(typeof(PopupManager_Temp)) as PopupManager_Temp;
            }
            return s_Instance;
        }
        set
        {
            s_Instance = value;
        }
    }

    void OnDestroy()
    {
        s_Instance = null;
    }
    void Awake()
    {
        s_Instance = this;
        // Initial capacity 2, though AddPopup keeps at most one popup on it.
        PopupStack = new Stack<GameObject>(2);
    }
    public void AddPopup(string title,string msg,ENUM_GROUP.POPUPTYPE popuptype, EventDelegate callback = null, EventDelegate nextcallback =null)
    {
        // Any popup already shown is destroyed first, so the stack never holds more than one.
        if ( PopupStack.Count > 0)
        {
            Destroy(PopupStack.Pop());
            popup = null;
        }



        if (popup == null)
        {
            GameObject obj = (Resources.Load("Prefabs/New/popup window_Temp") as GameObject);
            PopupStack.Push( GameObject.Instantiate(obj));
            popup =PopupStack.Peek();
        }
        else
        {
            StopAllCoroutines();
        }

        // Records the popup on the current scene's submenu stack; callCancel later calls
        // SubMenuPop.
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.POPUP);

        UIPanel p = popup.GetComponent<UIPanel>();
        // Starting at alpha 0 and tweening to 1 over 0.2 seconds fades the popup in.
        p.alpha = 0;
        TweenAlpha.Begin(p.gameObject, 0.2f, 1);

        popup.transform.parent = AManager.GetManager().transform.FindChild("Root/PopupManager/Popup Panel").transform;
        popup.transform.localScale = VVector3.GetVector3(1, 1, 1);
        popup.transform.FindChild("UI/Title Label").GetComponent<UILabel>().text = title;
        popup.transform.FindChild("UI/Sprite_Msg/Label").GetComponent<UILabel>().text = msg;

        popup.transform.localPosition = VVector3.GetVector3(0, 0, -50);
        UIButton yesBtn = popup.transform.FindChild("UI/Yes Button").GetComponent<UIButton>();
        UIButton noBtn = popup.transform.FindChild("UI/No Button").GetComponent<UIButton>();

        string ok, cancel,link, use;
        setBtnText(out ok, out cancel,out link, out use);
        EventDelegate open;
        switch (popuptype)
	    {
            case ENUM_GROUP.POPUPTYPE.OK:
                noBtn.gameObject.SetActive(false);
                // With the no button hidden, the yes button is centred at x 0.
                yesBtn.transform.localPosition = VVector3.GetVector3(0, -150, 0);
                yesBtn.transform.FindChild("Label").GetComponent<UILabel>().text = ok;
                yesBtn.onClick.Clear();
                if (callback != null)
                {
                    yesBtn.onClick.Add(callback);
                }
                else
                {
                    // Without a callback, the OK button simply cancels.
                    yesBtn.onClick.Add(new EventDelegate(callCancel));
                }
                // Added last, so once the handler has run, both buttons lose their handlers and a
                // second tap does nothing.
                yesBtn.onClick.Add(new EventDelegate(BtnEventClear));
                break;
            case ENUM_GROUP.POPUPTYPE.USE_CANCEL:
                // Use sits on the right at x 180 and cancel on the left at x -180.
                yesBtn.transform.localPosition = VVector3.GetVector3(180, -150, 0);
                noBtn.transform.localPosition = VVector3.GetVector3(-180, -150, 0);
                yesBtn.transform.FindChild("Label").GetComponent<UILabel>().text = use;
                noBtn.transform.FindChild("Label").GetComponent<UILabel>().text = cancel;
                yesBtn.onClick.Clear();
                // The use callback runs once, so a second tap does nothing.
                EventDelegate.Add(yesBtn.onClick, callback, true);
                noBtn.onClick.Clear();
                // Without nextcallback, the cancel button falls back to callCancel.
                if (nextcallback == null)
                {
                    noBtn.onClick.Add(new EventDelegate(this,"callCancel"));
                }
                else
                {
                    noBtn.onClick.Add(nextcallback);
                }
                noBtn.onClick.Add(new EventDelegate(BtnEventClear));
                break;
            case ENUM_GROUP.POPUPTYPE.OK_CANCEL:
                noBtn.transform.localPosition = VVector3.GetVector3(-180, -150, 0);
                yesBtn.transform.localPosition = VVector3.GetVector3(180, -150, 0);
                yesBtn.transform.FindChild("Label").GetComponent<UILabel>().text = ok;
                noBtn.transform.FindChild("Label").GetComponent<UILabel>().text = cancel;
                yesBtn.onClick.Clear();
                yesBtn.onClick.Add(callback);
                noBtn.onClick.Clear();
                if (nextcallback == null)
                {
                    noBtn.onClick.Add(new EventDelegate(this, "callCancel"));
                }
                else
                {
                    noBtn.onClick.Add(nextcallback);
                }
                yesBtn.onClick.Add(new EventDelegate(BtnEventClear));
                break;
            case ENUM_GROUP.POPUPTYPE.LINK_CANCEL:
                // Here the link button goes on the left and cancel on the right, the reverse of
                // the other two-button types.
                yesBtn.transform.localPosition = VVector3.GetVector3(-180, -150, 0);
                noBtn.transform.localPosition = VVector3.GetVector3(180, -150, 0);
                yesBtn.transform.FindChild("Label").GetComponent<UILabel>().text = link;
                noBtn.transform.FindChild("Label").GetComponent<UILabel>().text = cancel;
                yesBtn.onClick.Clear();
                yesBtn.onClick.Add(callback);
                noBtn.onClick.Clear();
                // In this type the cancel button always runs callCancel; nextcallback is not used.
                noBtn.onClick.Add(new EventDelegate(this, "callCancel"));
                yesBtn.onClick.Add(new EventDelegate(BtnEventClear));
                break;
	    }
        Resources.UnloadUnusedAssets();
        partioneLine = popup.transform.FindChild("UI/Sprite_Line").gameObject;
        // The separator line is hidden only for OK, the single-button layout.
        if (popuptype == ENUM_GROUP.POPUPTYPE.OK)
            partioneLine.SetActive(false);
        else
            partioneLine.SetActive(true);
    }

    /// <summary>
    /// Removes every handler from both buttons so a finished popup can't fire callbacks again.
    /// </summary>
    void BtnEventClear()
    {
        if (popup != null)
        {
            // A lookup failure for the yes button is ignored, while one for the no button is
            // rethrown.
            try{
                   UIButton yesBtn = popup.transform.FindChild("UI/Yes Button").GetComponent<UIButton>();
                   yesBtn.onClick.Clear();
            }
            catch (Exception)
            {

            }
            try
            {
                UIButton noBtn = popup.transform.FindChild("UI/No Button").GetComponent<UIButton>();
                noBtn.onClick.Clear();
            }
            catch (Exception)
            {
                throw;
            }
            
        }
    }

    void setBtnText(out string ok, out string cancel, out string link , out string use)
    {
        ok = AManager.instance.get_CommonText(13);
        cancel = AManager.instance.get_CommonText(14);
        link = AManager.instance.get_CommonText(18);
        use = AManager.instance.get_CommonText(129);
    }

    public void Close()
    {
        if (popup == null) return;

        // Locks the system camera for 0.6 seconds while the popup closes.
        StartCoroutine(AManager.GetManager().systemCameraLock(0.6f));
        StartCoroutine(WaitClose());
    }

    IEnumerator WaitClose()
    {
        // Remembers which popup this close was for. If AddPopup has replaced it during the
        // 0.15-second wait, the new popup is left open and only the escape flag is reset.
        GameObject closing = popup;
        yield return new WaitForSeconds(0.15f);
        if (popup != closing) { AManager.isEscButton = false; yield break; }
        TweenAlpha.Begin(popup,0.3f,0);
        Destroy(PopupStack.Pop());
        popup = null;
        p = null;
        AManager.isEscButton = false;
    }

    public void callCancel()
    {
        Debug.Log(" call Cancel");
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);

        try
        {
            // If the scene's panel collection now has MYROOM at its front, the Live2d_Manager
            // model's objects are shown again.
            if (AManager.GetManager().SceneStack.Peek().queuePanel.Peek() == ENUM_GROUP.SUBMENU.MYROOM)
            {
                Live2d_Manager.instance.MODEL.ObjectView(true);
            }
            // In the field scene with a play manager present, its AutoPlay coroutine is started by
            // name.
            if (AManager.GetManager().scene_name == ENUM_GROUP.SCENE_NAME.FIELD && ((AManager.GetManager().baseUI as Field).playManager != null))
            {
                (AManager.GetManager().baseUI as Field).playManager.StartCoroutine("AutoPlay");
            }
            AManager.instance.cameraColliderDelay(0.5f);
        }
        catch (InvalidOperationException e)
        {
            // Peek on an empty collection throws InvalidOperationException. It is logged, and the
            // rest of the block, including the camera collider delay, is skipped.
            Debug.Log(e);
        }
    }
}
