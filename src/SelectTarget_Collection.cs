/*
 * Shows a collection view for the selected target, with one tab per E_MENUSTATE value. Each enable
 * resets it to the album tab and copies the target's texture and height from SelectTarget. Tab
 * clicks then activate the menu object whose index matches the chosen tab.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectTarget_Collection : MonoBehaviour
{
    public enum E_MENUSTATE
    {
        _ALBUM,
        _VOICE,
        _END
    }
    public E_MENUSTATE menuState;
    public List<GameObject> tabObj;
    public List<GameObject> menuObj;
    public NGUILink gui;
    [System.Serializable]
    public class NGUILink
    {
        public UITexture target;
    }
    void Awake()
    {
        // All menu objects start hidden; SetPanel shows one after a tab is selected.
        for (int i = 0; i < menuObj.Count; i++)
        {
            menuObj[i].SetActive(false);
        }
    }
    void Start()
    {
        Debug.logger.Log(JalratoDebug.START, name + "/SelectTarget_Collection");
    }
    void OnEnable()
    {
        Setting();
    }
    public void Open()
    {
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.COLLECTION);
    }
    void Setting()
    {
        menuState = E_MENUSTATE._ALBUM;
        for (int i = 0; i < tabObj.Count; i++)
        {
            // Every tab is switched off before the album tab is switched on, so only that tab ends
            // up selected.
            tabObj[i].GetComponent<UIToggle>().Set(false, true);
        }
        tabObj[(int)menuState].GetComponent<UIToggle>().Set(true, true);

        SetImage();
    }

    void SetImage()
    {
        // target Data 받아서
        ENUM_GROUP.TargetsName t = SelectTarget.Instance.selectTarget;
        // targetObjList is indexed by the enum value, so its order must match TargetsName.
        GameObject selectObject = SelectTarget.Instance.targetObjList[(int)t];

        gui.target.mainTexture = selectObject.GetComponentInChildren<UITexture>().mainTexture;
        Vector3 pos = gui.target.transform.localPosition;
        float offsetY = selectObject.transform.localPosition.y;

        // Only the y position is taken from the source object; x and z stay as they were.
        gui.target.transform.localPosition = new Vector3(pos.x, offsetY, pos.z);
    }

    public void OnClickTab(GameObject obj)
    {
        bool value = obj.GetComponent<UIToggle>().value;
        // Only the tab being switched on acts; the one being switched off is ignored.
        if (value == true)
        {
            Debug.Log("OnClickTab : " + obj.name);
            for (int i = 0; i < tabObj.Count; i++)
            {
                if (tabObj[i].Equals(obj))
                {
                    // The tab's list index becomes the state, so tabObj must follow E_MENUSTATE
                    // order; for example, the second tab selects _VOICE.
                    menuState = (E_MENUSTATE)i;
                    break;
                }
            }
            SetPanel();
        }
    }

    void SetPanel()
    {
        for (int i = 0; i < menuObj.Count; i++)
        {
            if (i == (int)menuState)
            {
                menuObj[i].SetActive(true);
            }
            else
                menuObj[i].SetActive(false);
        }
    }
}
