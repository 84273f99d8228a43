/*
 * Shows full-screen ad popups one at a time. The caller first passes a close callback to
 * RequestEventURLs, which asks the model for data. OpenFirstPopup shows the entry at the current
 * index, and each OpenNextPopup advances the index and builds the next popup, keyed in dicPopups
 * by that index. When the list is empty at the start, or the index passes the end, the callback
 * runs and the manager tears itself down.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FullScreenAd_Manager : MonoBehaviour
{
    public delegate void delegateOnClose();

    public static FullScreenAd_Manager instance;

    FullScreenAd_Model model;

    Dictionary<int, FullScreenAd_Popup> dicPopups = new Dictionary<int, FullScreenAd_Popup>();

    int currentOrderIndex;

    Transform uiTransform;

    delegateOnClose callback;

	private void Awake ()
    {
        instance = this;
        Init();
	}

    void Init()
    {
        model = transform.FindChild("Model").GetComponent<FullScreenAd_Model>();
        uiTransform = transform.FindChild("UI");
    }

    public void RequestEventURLs(delegateOnClose _callback)
    {
        callback = _callback;
        model.RequestEventURLs();
    }

    public void OpenFirstPopup()
    {
        if (model.ListDataToDisplay.Count <= 0)
        {
            Debug.LogWarning("There are no data in full screen ad");
            Close();
            return;
        }

        GameObject popup = PanelFactory.CreateFullScreenAdPopupPanel(uiTransform.gameObject, model.ListDataToDisplay[currentOrderIndex]);
        dicPopups.Add(currentOrderIndex, popup.GetComponent<FullScreenAd_Popup>());
    }

    public void OpenNextPopup()
    {
        if(model.ListDataToDisplay.Count <= 0)
        {
            return;
        }
        
        // The index advances before the bounds check, so with three entries the third call after
        // the first popup reaches index 3 and closes.
        currentOrderIndex++;
        if(currentOrderIndex >= model.ListDataToDisplay.Count)
        {
            Close();
            return;
        }
        GameObject popup = PanelFactory.CreateFullScreenAdPopupPanel(uiTransform.gameObject, model.ListDataToDisplay[currentOrderIndex]);
        dicPopups.Add(currentOrderIndex, popup.GetComponent<FullScreenAd_Popup>());
    }

    void Close()
    {
        callback();
        Release();
    }

    public void CloseAndOpenPopup()
    {
        if(model.ListData.Count <= 0) { return; }
        if (dicPopups.ContainsKey(currentOrderIndex))
        {
            dicPopups[currentOrderIndex].Unload();
        }   
    }

    void Release()
    {
        instance = null;
        dicPopups.Clear();
        dicPopups = null;
        callback = null;
        model.Release();
        model = null;

        // Both the component and its GameObject are destroyed, so the manager cannot be reused
        // after closing.
        Destroy(this);
        Destroy(this.gameObject);
    }
}
