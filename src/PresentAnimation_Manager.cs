/*
 * Shows a gacha-style sprite animation for a received present, then slides its panel out and
 * destroys it. Awake stores the component in the static instance, and Setting finds the child
 * widgets by fixed hierarchy paths and hides the item-get panel. Open raises isAnimationPlaying
 * and runs Camera_Collider on the base UI for 5 seconds. Play restarts the sprite animation and
 * waits until it pauses, then runs Camera_Collider for 0.5 seconds, clears the flag and hides the
 * panel. Close and clicked_QuickRoom both end in Release, which clears the instance and destroys
 * the component and its object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class PresentAnimation_Manager : SubPanel {
	/// <summary>
	/// Set in Awake and set back to null in Release, so it points to a live panel only between
	/// those two calls.
	/// </summary>
	public static PresentAnimation_Manager instance;
	// 패널 등록
	private UIPanel itemGetPanel;
	private UISprite iconSprite;
	private UILabel nameLabel;
	private UILabel styleLabel;
	private UILabel statLabel;
	// 획득 할 아이템 정보
	public int itemindex;
	/// <summary>
	/// Holds the last PartsSlotInfo passed to load_PatsInfo.
	/// </summary>
	public PartsSlotInfo partsinfo;
	// 트윈 효과
	private NguiAnim itemgetAnim;
	private AF_SPRITE_ANI gachaAni;
    [HideInInspector]
    public bool isAnimationPlaying = false;
    public NGUILink gui;
    #region LifeCycle
    void Awake() {
        instance = this;
        // Setting has to run here, because the sprite, label and animation fields are filled only
        // there.
        Setting();
	}
	
	/// <summary>
	/// 파츠 정보 로드
	/// </summary>
	/// <returns>The patsinfo.</returns>
	/// <param name="info">Info.</param>
	public IEnumerator load_PatsInfo(PartsSlotInfo info) {
		partsinfo = info;
		// 이미지 변경
		UIAtlas atlas = null;
		string path = "Atlas/Parts Icon/Avatar Icon ";
		// Picks the icon atlas from the item type; a type with no case here, such as ETC or
		// PACKAGE, leaves atlas null on the sprite.
		switch (info.itemtype) {
		case ENUM_GROUP.ITEMTYPE.HAIRACCESSORY:
			atlas = Resources.Load<UIAtlas>(path + "Hair Acc Atlas");
			break;
		case ENUM_GROUP.ITEMTYPE.TOPS:
			atlas = Resources.Load<UIAtlas>(path + "Tops Atlas");
			break;
		case ENUM_GROUP.ITEMTYPE.BOTTOM:
			atlas = Resources.Load<UIAtlas>(path + "Bottoms Atlas");
			break;
		case ENUM_GROUP.ITEMTYPE.FACE:
			atlas = Resources.Load<UIAtlas>(path + "Faces Atlas");
			break;
		case ENUM_GROUP.ITEMTYPE.LEFT_HAND:
			atlas = Resources.Load<UIAtlas>(path + "Left Arm Atlas");
			break;
		case ENUM_GROUP.ITEMTYPE.RIGHT_HAND:
			atlas = Resources.Load<UIAtlas>(path + "right Arm Atlas");
			break;
		case ENUM_GROUP.ITEMTYPE.HAIR:
			atlas = Resources.Load<UIAtlas>(path + "Hairs Atlas");
			break;
		}
		Resources.UnloadUnusedAssets();
		iconSprite.atlas = atlas;
		iconSprite.spriteName = info.iconName;
		nameLabel.text = info.Name;
		styleLabel.text = info.Style.stypletxt.ToString();
		statLabel.text = info.AddValue.ToString();
		// All the work above runs on the first step, so a caller yielding on this coroutine does
		// not wait on it.
		yield break;
	}

	/// <summary>
	/// 아이템 정보 로드
	/// </summary>
	/// <returns>The item info.</returns>
	/// <param name="info">Info.</param>
	public IEnumerator load_ItemInfo(ItemSlotInfo info) {
        yield break;
	}

	// Use this for initialization
	void Start () {
		Debug.logger.Log(JalratoDebug.START, name);
    }

    public void Setting()
    {
        SetLabel();
        // Paths are relative to this object; a renamed child makes FindChild return null and the
        // GetComponent call fail.
        itemGetPanel = transform.FindChild("ItemGet Panel").GetComponent<UIPanel>();
        itemGetPanel.gameObject.SetActive(false);
        itemgetAnim = itemGetPanel.GetComponent<NguiAnim>();
        iconSprite = itemGetPanel.transform.FindChild("Icon Panel/Item Sprite").GetComponent<UISprite>();
        nameLabel = itemGetPanel.transform.FindChild("Icon Panel/objects/Name Label").GetComponent<UILabel>();
        styleLabel = itemGetPanel.transform.FindChild("Icon Panel/objects/Style Label").GetComponent<UILabel>();
        statLabel = itemGetPanel.transform.FindChild("Icon Panel/objects/Stat Label").GetComponent<UILabel>();
        gachaAni = transform.FindChild("Spb Panel/spb").GetComponent<AF_SPRITE_ANI>();
    }

    private void SetLabel()
    {
        gui.title.text = AManager.instance.get_CommonText(329);
        gui.msg.text = AManager.instance.get_CommonText(424);
        gui.buttonOk.text = AManager.instance.get_CommonText(13);
        gui.buttonCancel.text = AManager.instance.get_CommonText(14);
    }
	#endregion
    #region Animation Control
    /// <summary>
    /// 재생
    /// </summary>
    public void Play()
    {
        Debug.logger.Log(gachaAni.m_isPause);
        StartCoroutine(Playing());
    }
    /// <summary>
    /// 아이템 애니메이션 끝.
    /// </summary>
    /// <returns></returns>
    IEnumerator Playing()
    {
        Debug.logger.Log("PresentAnimation_Manager => Play");
        AManager.GetManager().soundManager.playEffectAudio("Gacha_Process");
        // Turning the parent and then the sprite off, and the parent and then the sprite back on,
        // reactivates both from a disabled state on each Play.
        gachaAni.transform.parent.gameObject.SetActive(false);
        gachaAni.gameObject.SetActive(false);
        gachaAni.transform.parent.gameObject.SetActive(true);
        gachaAni.gameObject.SetActive(true);

        // Checks once per frame until the sprite animation sets m_isPause; if it never pauses, the
        // panel and isAnimationPlaying stay as they are.
        while (!gachaAni.m_isPause)
        {
            yield return null;
        }

        gachaAni.gameObject.SetActive(false);
        // Started on the base UI rather than on this object, so it keeps running after this object
        // is deactivated below.
        AManager.GetManager().baseUI.StartCoroutine((AManager.GetManager().baseUI as GamePlay_Base).Camera_Collider(0.5f));
        isAnimationPlaying = false;
        // 패널 숨기기
        gameObject.SetActive(false);
        yield break;
    }

    /// <summary>
    /// 뽑기 다했을 때 호출 시작 에니
    /// </summary>
    void ani_GachaItem()
    {
        // Shows the sprite animation at local position (56, 54, 0) with visual id 40005 and
        // unpauses it; clearing m_isPause is what keeps the wait in Playing going.
        gachaAni.gameObject.SetActive(true);
        gachaAni.m_visual_id = 40005;
        gachaAni.transform.localPosition = VVector3.GetVector3(56, 54, 0);
        gachaAni.m_isPause = false;
    }


    /// <summary>
    /// 루프에 해당하는 상자 애니
    /// </summary>
    void ani_itemloop()
    {
        // Switches to visual id 40006 with looping on, and leaves the object's active state and
        // position unchanged.
        gachaAni.m_visual_id = 40006;
        gachaAni.m_isLoop = true;
        gachaAni.m_isPause = false;
    }
    #endregion
    /// <summary>
    /// 패널 열기
    /// </summary>
    public override void Open()
    {
        // Started on the base UI with a 5 second argument; Playing later starts another with 0.5.
        AManager.GetManager().baseUI.StartCoroutine((AManager.GetManager().baseUI as GamePlay_Base).Camera_Collider(5f));
        isAnimationPlaying = true;
    }
	/// <summary>
	/// 패널 닫기
	/// </summary>
	public override IEnumerator Close() {
		// The null check covers a Close after Release has already cleared gachaAni.
		if (gachaAni != null) gachaAni.gameObject.SetActive(false);
		// 나타나는 효과로 변화.
		itemgetAnim.MoveOut ();
        int i = UnityEngine.Random.Range(1, 3);
        // Gives MoveOut 0.2 seconds before Release destroys the object.
        yield return new WaitForSeconds (0.2f);

        Release();
    }
	/// <summary>
	/// 팝업 창 닫기 버튼
	/// </summary>
	public void clicked_Closed() {
		StoryMenu.instance.Pop();
	}

	/// <summary>
	/// 버튼.
	/// </summary>
	public void clicked_QuickRoom() {
        //카메라가 원활하지 않는현상 때문에 1초동안 카메라 정지 후 호출 훌룡한 방법은 아니지만 임시

        AManager.instance.cameraColliderDelay (1f);

		if (gachaAni != null) gachaAni.gameObject.SetActive(false);
		// Started by name on StoryMenu's model, so it keeps running after this panel is destroyed.
		StoryMenu.instance.MODEL.StartCoroutine("QuickMyRoom");
		itemgetAnim.MoveOut();

        // Release is called by name after 0.5 seconds so that MoveOut can play first; renaming
        // Release would break this call.
        Invoke("Release", 0.5f);
    }

    public override void Release()
    {
        // Clearing the static lets the next panel's Awake take its place.
        instance = null;
        itemGetPanel = null;
        itemgetAnim = null;
        gachaAni = null;
        AManager.GetManager().soundManager.StopEffectAudio();
        Destroy(this);
        Destroy(gameObject);
    }

    /// <summary>
    /// Labels set in the inspector that SetLabel fills with common texts; SetLabel fails if any of
    /// the four is unassigned.
    /// </summary>
    [System.Serializable]
    public class NGUILink
    {
        public UILabel title;
        public UILabel msg;
        public UILabel buttonOk;
        public UILabel buttonCancel;
    }
}
