/*
 * Runs a draw popup that lists the possible prizes, plays the draw animation and hands the prize
 * to a result popup. Open stores the slot being bought and its costs, and Setting fills the
 * labels, pushes the DRAW submenu and starts both LoadTable and the idle animation. LoadTable
 * decrypts two per-language tables once, then asks the server for the prize list, and its reply
 * callback SetDrawList parses it and starts Create. Create joins the reply with the table by
 * position and spawns one pooled row per prize. ShowDrawItem turns a drawn index and amount into
 * PlayDraw, which waits for the animation to pause, opens PopupDrawResult and goes back to idle.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using PathologicalGames;
using UnityEngine;
using esLibs;


public class PopupDraw : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so a second PopupDraw that wakes later replaces it.
    /// </summary>
    public static PopupDraw Instance;
    public E_MENUSTATE menuState;
    /// <summary>
    /// Serves both as the index into gachaAniIndex and as the loop condition of PlayIdle; when
    /// PlayDraw changes it, the idle coroutine ends.
    /// </summary>
    public E_ANISTATE aniState;
    public SpawnPool poolList;

    public ItemSlotInfo infoItem;
    public GameObject panel;
    public GameObject scrollView;
    public GameObject grid;
    public GameObject panelInfo;
    public GameObject panelResult;

    public AF_SPRITE_ANI gachaAni;
    /// <summary>
    /// Indexed by (int)aniState, so it needs entries for _IDLE, _DRAW and _REDRAW (0 to 2).
    /// </summary>
    public int[] gachaAniIndex;
    /// <summary>
    /// Slot order follows the files array in LoadTable, coin then gem, and SelectItemData indexes
    /// it by (int)PriceType, so the enum values must match that order.
    /// </summary>
    JObject[] jobDrawTable;
    /// <summary>
    /// Prize rows in the order the server sent them; SelectItemData matches position ii to table
    /// key ii+1.
    /// </summary>
    public List<DrawInfo> drawList;
    /// <summary>
    /// Rows shown in the grid; ShowDrawItem looks up the drawn prize here by Idx and AddValue.
    /// </summary>
    public List<ItemSlotInfo> infoDrawList;
    /// <summary>
    /// Reset to 0 in Setting and raised on each successful draw; PlayDraw takes a value above 1 as
    /// a redraw.
    /// </summary>
    public int drawCount;
    public int drawCost;
    public int redrawCost;
    /// <summary>
    /// Gate on OnClickDraw; it is set in Awake and cleared when a request is sent.
    /// </summary>
    public bool isOk;

    private void Awake()
    {
        Instance = this;
        
        panel.SetActive(false);
        panelInfo.SetActive(false);
        panelResult.SetActive(false);

        isOk = true;
    }

    private void Start()
    {
        Debug.logger.Log(JalratoDebug.START, name);  
    }

    [Serializable]public class NGUILink
    {
        public UILabel title;
        public UILabel info;
        public UILabel ment;
        public UILabel draw;
        public UILabel price;
        public UILabel caution;
        public UISprite propertyIcon;
    }

    public NGUILink gui;
    void SetLabel()
    {
        if (infoItem.PriceType == ENUM_GROUP.PRICETYPE.COIN)
        {
            gui.title.text = AManager.instance.get_CommonText(312);
        }
        else
        {
            gui.title.text = AManager.instance.get_CommonText(311);
        }

        gui.price.text = infoItem.Price;

        gui.caution.text = AManager.instance.get_CommonText(501);
    }

    public void Open(ItemSlotInfo info)
    {
        panel.SetActive(true);
        panelInfo.SetActive(true);

        infoItem = info;
        // int.Parse throws FormatException if Price is not a plain integer.
        drawCost = int.Parse(info.Price);

        if (info.PriceType == ENUM_GROUP.PRICETYPE.COIN)
            redrawCost = 450;
        else
            redrawCost = 27;

        Setting();
    }

    public void Setting()
    {
        SetLabel();

        if (infoItem.PriceType == ENUM_GROUP.PRICETYPE.COIN)
            gui.propertyIcon.spriteName = "coin_icon";
        else
            gui.propertyIcon.spriteName = "cash_icon";

        gui.propertyIcon.MakePixelPerfect();
        gui.propertyIcon.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);

        // Records the DRAW submenu on the current scene's stack; OnClickClose leaves it through
        // SubMenuPop.
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.DRAW);
        // Setting runs on every Open, so each opening counts draws from zero.
        drawCount = 0;
        StartCoroutine(LoadTable());

        StartCoroutine(PlayIdle());
    }

    int GetItemCount(ItemSlotInfo info)
    {
        int count = 0;
        // Maps the slot Idx to an owned count; for Idx 3 and 12 the Idx itself is the key into
        // GetNormalItems, and any Idx not listed gives 0.
        switch (info.Idx)
        {
            // 노트(펜) 업그레이드 숫자
            case 1:
            case 2:
                count = AManager.instance.basic.Pen;
                break;
            // 노트 리필
            case 3:
                count = AManager.instance.normalitem.GetNormalItems[info.Idx].Count;
                break;
            // 하트업그레이드
            case 5:
            case 6:
                count = AManager.instance.basic.Heart;
                break;
            // 인벤토리 업그레이드 숫자
            case 7:
            case 8:
            case 9:
                count = AManager.instance.basic.InvenMax;
                break;
            // 스톰사일런스
            case 12:
                count = AManager.instance.normalitem.GetNormalItems[info.Idx].Count;
                break;
            default:
                break;
        }

        return count;
    }

    IEnumerator LoadTable()
    {
        // Only the first call downloads; later Opens reuse both tables and go straight to the
        // server request.
        if (jobDrawTable == null)
        {
            jobDrawTable = new JObject[2];
            string folder = "Text/";
            string[] files = new string[2] { "DrawTable_Coin_", "DrawTable_Gem_" };
            for (int i = 0; i < files.Length; i++)
            {
                // The lower-cased language is appended, so a language value English gives
                // DrawTable_Coin_english.unity3d.
                files[i] += GameManager.Instance.selectLang.ToString().ToLower();
                string fileName = AManager.getPathForDocumentsFile(folder + files[i] + ".unity3d");

                Debug.logger.Log(fileName);

                // The using block disposes the WWW on every path, including the continue after an
                // error.
                using (WWW	 www = new WWW(fileName))
                {
                    yield return www;
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        Debug.LogError("Error");
                        // The table is not here: it has no rows, so the prize list stays empty.
                        jobDrawTable[i] = new JObject();
                        continue;
                    }
					// The bundle's main asset is encrypted text. It is decrypted with the game key
					// and parsed as a JSON object whose keys are row numbers.
					TextAsset txt = www.assetBundle.mainAsset as TextAsset;
					byte[] bytes = txt.bytes;

					string cryptoKey = GameManager.Instance.GetCryptoKey();
					string dectrypted = esCrypto.decrypt(txt.bytes, cryptoKey);
					jobDrawTable[i] = JObject.Parse(dectrypted);

					// Unload(false) frees the bundle but keeps the assets already loaded from it.
					www.assetBundle.Unload(false);
                }
            }
        }

        Dictionary<string, string> dic = new Dictionary<string, string>();
        // The request carries Type normal for coin slots and premium for all others.
        if (infoItem.PriceType == ENUM_GROUP.PRICETYPE.COIN)
            dic.Add("Type", "normal");
        else
            dic.Add("Type", "premium");

        LinkManager.Instance.SetRegister();
        // SetDrawList is the reply callback, so prize parsing starts only after both tables are in
        // place.
        LinkManager.Instance.Link(MSG_TYPE.GACHA_MSG, dic, SetDrawList);

        yield break;
    }

    void SetDrawList(object msg)
    {
        Debug.logger.Log(msg);

        if (drawList != null)
        {
            drawList.Clear();
            drawList = null;
        }
        drawList = new List<DrawInfo>();

        // The reply holds a count, then an index:amount token and a rate token for each prize,
        // then the formula text. For example, 2, 5:10, 30, 8:1, 70 gives prizes (5, 10, rate 30)
        // and (8, 1, rate 70). int.Parse throws on a malformed token.
        int count = int.Parse(((MSG_paser)msg).NextTocken());
        for (int ii = 0; ii < count; ii++)
        {
            string[] tokens = ((MSG_paser)msg).NextTocken().Split(':');
            string rate = ((MSG_paser)msg).NextTocken();
            DrawInfo info = new DrawInfo();
            info.index = int.Parse(tokens[0]);
            info.amount = int.Parse(tokens[1]);
            info.rate = int.Parse(rate);

            drawList.Add(info);
        }

        // 수식 ui변경
        gui.info.text = ((MSG_paser)msg).NextTocken();

        StartCoroutine(Create());
    }

    public class DrawInfo
    {
        public int index;
        public int amount;
        public int rate;
    }

    IEnumerator Create()
    {
        // Rows are spawned from the filtered list, not from drawList, so skipped prizes get no
        // row.
        List<ItemSlotInfo> selectList = SelectItemData();
        infoDrawList = selectList;
        for (int ii = 0; ii < selectList.Count; ii++)
        {
            Transform traPool = poolList.Spawn("PopupDrawItem");
            traPool.parent = grid.transform;
            traPool.localPosition = Vector3.zero;
            traPool.localRotation = Quaternion.identity;
            traPool.localScale = Vector3.one;

            PopupDrawItem item = traPool.GetComponent<PopupDrawItem>();
            item.infoItem = selectList[ii];

            item.Setting();
        }

        // Reposition runs once after all rows are parented, so the grid lays them out in a single
        // pass.
        grid.GetComponent<UIGrid>().Reposition();
        scrollView.GetComponent<UIScrollView>().ResetPosition();

        yield return null;
    }

    List<ItemSlotInfo> SelectItemData()
    {
        List<ItemSlotInfo> result = new List<ItemSlotInfo>();

        // Picks the coin or gem table by the numeric value of the price type.
        JObject job = jobDrawTable[(int)infoItem.PriceType];
        Debug.logger.Log("job : " + job.Count + " / drawList : " + drawList.Count);
        for (int ii = 0; ii < drawList.Count; ii++)
        {
            // Table keys are 1-based strings, so prize ii reads row ii+1. A missing row or an
            // empty index skips the prize, so the result can be shorter than drawList.
            string nIndex = (ii + 1).ToString();
            if (job[nIndex] == null || string.IsNullOrEmpty(job[nIndex]["index"].ToString()))
                continue;
            ItemSlotInfo info = new ItemSlotInfo();

            info.Idx = drawList[ii].index;
            info.AddValue = drawList[ii].amount;
            // The itemtype and pricetype text is upper-cased before Enum.Parse, which throws on a
            // name the enum lacks.
            info.Itemtype = (ENUM_GROUP.ITEMTYPE)System.Enum.Parse(typeof(ENUM_GROUP.ITEMTYPE), job[nIndex]["itemtype"].ToString().ToUpper());
            info.Name = job[nIndex]["name"].ToString();
            info.PriceType = (ENUM_GROUP.PRICETYPE)System.Enum.Parse(typeof(ENUM_GROUP.PRICETYPE), job[nIndex]["pricetype"].ToString().ToUpper());
            info.IconName = job[nIndex]["icon"].ToString();

            result.Add(info);
        }

        return result;
    }

    public void ShowDrawItem(int index, int amount)
    {
        Debug.logger.Log(JalratoDebug.FUNC, "ShowDrawItem : " + index + " / " + amount);

        // A negative index or an amount of zero or less counts as a failed draw and shows an OK
        // popup instead.
        if (index > -1 && amount > 0)
        {
            drawCount++;
            if (drawCount == 0)
                infoItem.Price = drawCost.ToString();
            else
                infoItem.Price = redrawCost.ToString();

            gui.price.text = infoItem.Price;

            // Find returns null when no shown prize has this pair, and that null is passed on to
            // PlayDraw.
            ItemSlotInfo info = infoDrawList.Find((x) => (x.Idx == index && x.AddValue == amount));

            StartCoroutine(PlayDraw(info));
        }
        else
        {
            Debug.logger.Log("뽑기에러");
            PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(398), ENUM_GROUP.POPUPTYPE.OK, null);
        }
    }

    public enum E_ANISTATE
    {
        _IDLE,
        _DRAW,
        _REDRAW,
        _END,
    }

    public enum E_MENUSTATE
    {
        _COIN,
        _GEM,
        _END,
    }

    IEnumerator PlayIdle()
    {
        panelInfo.SetActive(true);

        aniState = E_ANISTATE._IDLE;
        // The idle frames are shown with auto update off, while the rotation and scale tweens give
        // the motion.
        gachaAni.SetAnimation(gachaAniIndex[(int)aniState]);
        gachaAni.m_isAutoUpdate = false;

        TweenRotation tr = gachaAni.GetComponent<TweenRotation>();
        tr.enabled = true;

        TweenScale ts = gachaAni.GetComponent<TweenScale>();
        ts.enabled = true;

        // Keeps the coroutine alive until PlayDraw changes aniState.
        while (aniState == E_ANISTATE._IDLE)
        {
            yield return null;
        }
    }

    IEnumerator PlayDraw(ItemSlotInfo info)
    {
        panelInfo.SetActive(false);

        // A drawCount above 1 means the second or a later draw in this opening, which picks the
        // redraw animation and the result sound.
        if (drawCount > 1)
        {
            aniState = E_ANISTATE._REDRAW;
            AManager.GetManager().soundManager.playEffectAudio("Gacha_Result");
        }
        else
        {
            aniState = E_ANISTATE._DRAW;
            AManager.GetManager().soundManager.playEffectAudio("Gacha_Process");
        }
        gachaAni.SetAnimation(gachaAniIndex[(int)aniState]);
        gachaAni.m_isAutoUpdate = true;

        TweenRotation tr = gachaAni.GetComponent<TweenRotation>();
        // The tweens are stopped and the transform is reset so the draw animation plays from a
        // neutral pose.
        tr.enabled = false;

        TweenScale ts = gachaAni.GetComponent<TweenScale>();
        ts.enabled = false;

        gachaAni.transform.localRotation = Quaternion.identity;
        gachaAni.transform.localScale = Vector3.one;

        // Waits until the animation sets m_isPause; clearing it afterwards arms the next wait.
        while (gachaAni.m_isPause == false)
        {
            yield return null;
        }
        gachaAni.m_isPause = false;


        // The prize is handed over only if a result popup exists.
        if (PopupDrawResult.Instance != null)
        {
            PopupDrawResult.Instance.Open(info);
        }

        // Returning to idle shows panelInfo again and restarts the tweens.
        StartCoroutine(PlayIdle());

    }

    public void OnClickDraw()
    {
        Debug.logger.Log(JalratoDebug.FUNC, "OnClickDraw");
		if (isOk) {
			isOk = false;
			ItemManager.Instance.GetDraw (infoItem);
		} 
    }

    public void OnClickClose()
    {
        GameManager.Instance.SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    public void Close()
    {
        panel.SetActive(false);
        // Returns every row spawned by Create to the pool, so the next Open fills an empty grid.
        poolList.DespawnAll();
    }

    public void ResetTest()
    {

    }
}
