/*
 * Runs the present box screen. Awake stores the static instance, finds the MODEL and UI children,
 * sets the scene title and pushes PRESENTBOX onto the top scene stack. Start builds partsAtlas,
 * one icon atlas per item type, and only then calls MODEL.Get_BeautyCount. Close releases the mail
 * board, clears and nulls the shared lists and the atlas map, waits for MODEL.Close and destroys
 * itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class Present_Control : NguiAnimBase {
    public static Present_Control instance;

    public Present_Model MODEL { get; set; }
    public Present_UI UI { get; set; }

    public NguiAnim[] anims;

    public List<PresentSlotInfo> presentList;

	public List<Present_Model.Save_Hello> helloList;
	public List<Present_Model.Save_Beauty> beautyList;
	public List<Present_Model.Save_Memo> memoList;
	public List<Present_Model.Save_Items> itemList;

    public List<Present_Model.Save_HeaderItem> headerItems;
	public IDictionary<ENUM_GROUP.ITEMTYPE , UIAtlas> partsAtlas;

    private GamePlay_Base parent;
    /// <summary>
    /// Looks up GamePlay_Base on the AManager object on first use and caches it; a null result is
    /// looked up again on the next get.
    /// </summary>
    public GamePlay_Base Parent
    {
        get
        {
            if (parent == null)
            {
                parent = AManager.GetManager().GetComponent<GamePlay_Base>();
            }
            return parent;
        }
    }
    #region LifeCycle
    void Awake()
    {
        instance = this;
        MODEL = transform.FindChild("MODEL").GetComponent<Present_Model>();
        UI = transform.FindChild("UI").GetComponent<Present_UI>();
        (GameManager.Instance.baseUI as GamePlay_Base).setSceneName(AManager.instance.get_CommonText(427));
        AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.PRESENTBOX);
    }

    // Use this for initialization
    IEnumerator Start()
    {
        // Waits for load_Atlas to finish, including its end-of-frame wait, before asking the model
        // for data.
        yield return StartCoroutine(load_Atlas());
        MODEL.Get_BeautyCount();
    }

	IEnumerator load_Atlas() {
		// Keyed by item type, and Add throws on a duplicate key, so each type appears once; the
		// six part types share one path prefix, while ETC and PACKAGE use item icon atlases.
		partsAtlas = new System.Collections.Generic.Dictionary<ENUM_GROUP.ITEMTYPE, UIAtlas>();
		string path = "Atlas/Parts Icon/Avatar Icon ";
		UIAtlas atlas = Resources.Load<UIAtlas>(path + "Bottoms Atlas");
		partsAtlas.Add(ENUM_GROUP.ITEMTYPE.BOTTOM , atlas);	
		atlas = null;
		
		atlas = Resources.Load<UIAtlas>(path + "Hairs Atlas");
		partsAtlas.Add(ENUM_GROUP.ITEMTYPE.HAIR , atlas);	
		atlas = null;
		
		atlas = Resources.Load<UIAtlas>(path + "Hair Acc Atlas");
		partsAtlas.Add(ENUM_GROUP.ITEMTYPE.HAIRACCESSORY , atlas);	
		atlas = null;
		
		atlas = Resources.Load<UIAtlas>(path + "Left Arm Atlas");
		partsAtlas.Add(ENUM_GROUP.ITEMTYPE.LEFT_HAND , atlas);	
		atlas = null;
		
		atlas = Resources.Load<UIAtlas>(path + "right Arm Atlas");
		partsAtlas.Add(ENUM_GROUP.ITEMTYPE.RIGHT_HAND , atlas);	
		atlas = null;
		
		atlas = Resources.Load<UIAtlas>(path + "Tops Atlas");
		partsAtlas.Add(ENUM_GROUP.ITEMTYPE.TOPS , atlas);	
		atlas = null;
		
		atlas = Resources.Load<UIAtlas>("Atlas/Item Icon/Normal Item Icon Atlas");
		partsAtlas.Add(ENUM_GROUP.ITEMTYPE.ETC , atlas);	
		atlas = null;

		atlas = Resources.Load<UIAtlas>("Atlas/Item Icon/Package Item Atlas");
		partsAtlas.Add(ENUM_GROUP.ITEMTYPE.PACKAGE, atlas);
		atlas = null;

		Resources.UnloadUnusedAssets();
		
		yield return new WaitForEndOfFrame();
	}
    #endregion
    #region Control Method
    public override void Open()
    {
    }

    public override IEnumerator Close()
    {
        // 메일 동기화 종료
        BBS_Control.instance.Release();

        if (presentList != null)
        {
            presentList.Clear();
        }
        
        presentList = null;

		// Cleared without a null check, so Close expects Start to have built the map.
		partsAtlas.Clear ();
		partsAtlas = null;

        if (headerItems != null)
        {
            headerItems.Clear();
        }
		headerItems = null;
		// The static is cleared before MODEL.Close finishes, so instance is already null during
		// that wait.
		instance = null;

		// These four lists are cleared without null checks, so they must be assigned before Close
		// runs.
		helloList.Clear ();
		beautyList.Clear ();
		memoList.Clear ();
		itemList.Clear ();
		
		helloList = null;
		beautyList = null;
		memoList = null;
		itemList = null;

        for (int i = 0; anims != null && i < anims.Length; i++)
        {
            anims[i] = null;
        }
        anims = null;

        // Waits for the model's own Close before destroying this component and its object.
        yield return StartCoroutine(MODEL.Close());
        MODEL = null;
        Destroy(this);
        Destroy(gameObject);
    }
    #endregion

}
