/*
 * Drives the two tabs of the gacha panel, the draw buttons and the reveal of a drawn item. It
 * reaches Gacha_Model through Gacha_Manager.instance on each use, so the manager must still exist.
 * Tab switches activate the incoming panel, animate both, and deactivate the outgoing one after
 * 0.2 seconds; draw buttons check tickets and inventory room before asking the model to draw, and
 * the model later calls normalGacha to show the result.
 */
using System.Collections.Generic;
using System.Collections;
using ENUM_GROUP;
using UnityEngine;

//	140128_리뉴얼
//	View-Controller로 재작성 준비
public class Gacha_View : MonoBehaviour {
	public NguiAnim gachaAnim;
	public NguiAnim iteminfoAnim;
	public UILabel normalTicketLabel;
	public UILabel premiumTicketLabel;
	
	//	140128_리뉴얼
	//	Controller 연결 처리
	Gacha_Model MODEL { get { return Gacha_Manager.instance.MODEL; } }
	
	void Start()
	{
		gachaAnim.gameObject.SetActive(true);
		iteminfoAnim.gameObject.SetActive(false);
		
		// Ticket counts are read from normal items 10 and 11, the same items the draw buttons test
		// and the model consumes.
		normalTicketLabel.text = AManager.instance.normalitem.GetNormalItems[10].Count.ToString();
		premiumTicketLabel.text = AManager.instance.normalitem.GetNormalItems[11].Count.ToString();
	}
	
	public void onClicked_GachaTab()
	{
		StartCoroutine(GachaTab_Open());
	}
	
	IEnumerator GachaTab_Open()
	{
		gachaAnim.gameObject.SetActive(true);
		
		if(gachaAnim.isState.Equals(false) == true)
			gachaAnim.MoveIn();
		
		if(iteminfoAnim.isState.Equals(true) == true)
			iteminfoAnim.MoveOut();
		
		yield return new WaitForSeconds(0.2f);
		
		iteminfoAnim.gameObject.SetActive(false);
	}
	
	public void onClicked_ItemInfoTab()
	{
		StartCoroutine(ItemInfoTab_Open());
	}
	
	IEnumerator ItemInfoTab_Open()
	{
		iteminfoAnim.gameObject.SetActive(true);
		
		if(gachaAnim.isState.Equals(true) == true)
			gachaAnim.MoveOut();
		
		if(iteminfoAnim.isState.Equals(false) == true)
			iteminfoAnim.MoveIn();
		
		yield return new WaitForSeconds(0.2f);
		
		gachaAnim.gameObject.SetActive(false);
	}
	
	
//	140107_수정
//	닫기 & 프리미엄 뽑기 로직 처리
	public void onClicked_Closed()
	{
		StoryMenu.instance.Pop();
	}
	
//	140128_리뉴얼
//	premium draw button
	public void onClicked_PremiumGacha()
	{
		// With no premium ticket the click does nothing; when the parts count equals InvenMax a
		// popup is shown instead of drawing.
		if(AManager.instance.normalitem.GetNormalItems[11].Count <=0)
			return;
		
		if(AManager.instance.basic.InvenMax == AManager.instance.partsitem.MyAllParts.Count)
		{
			PopupManager.instance.AddPopup(
				AManager.instance.get_CommonText(223), 
				AManager.instance.get_CommonText(173),
				ENUM_GROUP.POPUPTYPE.OK, 
				null,
				null);
			return;
		}
		AManager.instance.cameraColliderDelay(1f);
		MODEL.premium_GachaPlay();
	}
	
//	140128_리뉴얼
//	일반 뽑기 버튼
	public void onClicked_NormalGacha()
	{
		if(AManager.instance.normalitem.GetNormalItems[10].Count <= 0)
			return;
		
		if(AManager.instance.basic.InvenMax == AManager.instance.partsitem.MyAllParts.Count)
		{
			PopupManager.instance.AddPopup(
				AManager.instance.get_CommonText(223), 
				AManager.instance.get_CommonText(173),
				ENUM_GROUP.POPUPTYPE.OK, 
				null,
				null);
			return;
		}
		AManager.instance.cameraColliderDelay(1f);
		MODEL.normal_GachaPlay();
	}

//	140128_리뉴얼
//	일반 뽑기 아이템 정보를 보여주고 카드 선택창 생성
	public IEnumerator normalGacha(int idx)
	{
		// The reveal panel is created from a Resources prefab only when none exists, placed under
		// the gacha panel's parent with its clone suffix removed, unit scale and a z of -90.
		if(PresentAnimation_Manager.instance == null)
		{
			GameObject prefab = Resources.Load("Prefabs/Panel/Gacha Animation Panel") as GameObject;
			
			prefab = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation) as GameObject;
			prefab.transform.parent = Gacha_Manager.instance.transform.parent;
			prefab.name = prefab.name.Replace("(Clone)",string.Empty);
			prefab.transform.localScale = Vector3.one;
			prefab.transform.localPosition = VVector3.GetVector3(0, 0, -90);
			Resources.UnloadUnusedAssets();
		}
		
		// Waits for the frame end before using PresentAnimation_Manager.instance, then loads the
		// part's details and pushes that panel onto StoryMenu.
		yield return new WaitForEndOfFrame();
		yield return StartCoroutine(PresentAnimation_Manager.instance.load_PatsInfo(AManager.instance.Get_Parts(idx)));

		StoryMenu.instance.Push(PresentAnimation_Manager.instance);
		yield return new WaitForEndOfFrame();
	}

//	140128_리뉴얼
//	파츠의 ITEM_TYPE을 랜덤으로 도출
	private int get_RndPartsItem()
	{
		// Unity's integer Random.Range excludes its upper bound, so the type is 0 to 8 and, for
		// example, the tops range gives 302 to 338; any type without its own case uses the 901 to
		// 912 range.
		int maxtype = Random.Range(0, 9);
		int result = 0;
		
		switch((ITEMTYPE)maxtype)
		{
			case ITEMTYPE.HAIRACCESSORY:
				result = Random.Range(901, 913);
				break;
			
			case ITEMTYPE.TOPS:
				result = Random.Range(302, 339);
				break;
			
			case ITEMTYPE.BOTTOM:
				result = Random.Range(402, 439);
				break;
			
			case ITEMTYPE.LEFT_HAND:
				result = Random.Range(701, 715);
				break;
			
			case ITEMTYPE.RIGHT_HAND:
				result = Random.Range(801, 815);
				break;
			
			default:
				result = Random.Range(901, 913);
				break;
		}
		Debug.Log(" ID : " + result);
		return result;
	}
	
	public void Release()
	{
		// Called from Gacha_Model.Close before the manager is released.
		gachaAnim = null;
		iteminfoAnim = null;
	}
}
