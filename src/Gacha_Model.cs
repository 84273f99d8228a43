/*
 * Fetches the normal and premium draw tables from the server, turns their weights into
 * percentages, and performs draws. Each request registers this model with Net_ST and then stores
 * the handler for the reply. Table replies arrive in Event as GACHA_MSG and go to CallBackObj;
 * draw and save replies arrive as GACHA or VALUE_SET and go to CallBack after one token is read.
 * Loading runs request_GachaList, recived_Gachalist, request_GachaList_Premiume, recived_preminum,
 * then Open; a draw runs normal_GachaPlay or premium_GachaPlay, then recived_Item, save_Done and
 * finally Gacha_View.normalGacha.
 */
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System;

using UnityEngine;
using ENUM_GROUP;

public class Gacha_Model : MonoBehaviour_Event
{
	private delegate void delegatecallback(string msg);
	private delegate void delegatecallbackobj(object msg);
	/// <summary>
	/// One row of a draw table; _Percent first holds the raw weight token and is later replaced by
	/// a formatted share.
	/// </summary>
	public struct GachaListInfo{
		public string		_Name;
		public string		_cnt;
		public string		_Percent;
	}
	
	public List<GachaListInfo> infoList;
	public List<GachaListInfo> infoList_premium;

	delegatecallback 	CallBack = null;
	delegatecallbackobj	CallBackObj = null;
	
	//	140126_리뉴얼
	//	뽑기 View
	public Gacha_View VIEW;


	/// <summary>
	/// Any message type other than the three handled here goes to AManager's server error handler,
	/// and a reply that arrives while its callback is null is dropped.
	/// </summary>
	public override void Event(MSG_TYPE _msg_type, object _msg)
	{		
		string buffer = string.Empty;
		switch(_msg_type)
		{
			case MSG_TYPE.GACHA_MSG:
				Debug.Log(buffer);
				if(CallBackObj != null)
					CallBackObj(_msg);
				break;
			case MSG_TYPE.GACHA:
				buffer = ((MSG_paser)_msg).NextTocken();
				Debug.Log(buffer);
				if(CallBack != null)
					CallBack(buffer);
				break;
			case MSG_TYPE.VALUE_SET:
				buffer = ((MSG_paser)_msg).NextTocken();
				Debug.Log(buffer);
				if(CallBack != null)
					CallBack(buffer);
				break;
			default:
				AManager.instance.Server_ErrorMsg(_msg_type, _msg);
			break;
		}
	}

	
	//	리스트 정보를 받아옵니다.
	public void request_GachaList()
	{
		CallBackObj = null;
		CallBackObj = recived_Gachalist;
		Net_ST.I.Register( this );
		Net_ST.I.Call_GachaInfo("normal");
	}
	
	
	//	리스트 정보를 받아옵니다.
	public void request_GachaList_Premiume()
	{
		CallBackObj = null;
		CallBackObj = recived_preminum;
		Net_ST.I.Register( this );
		Net_ST.I.Call_GachaInfo("premium");
	}
	
	/// <summary>
	/// The reply starts with an item count n, followed by n pairs of tokens: "id:count" and a
	/// weight. Ids below 20 are named from normal items, the rest from parts.
	/// </summary>
	private void recived_Gachalist(object msg)
	{
		Debug.Log("뽑기 리스트 겟.");
		infoList = new List<GachaListInfo>();
		string buffer = ((MSG_paser)msg).NextTocken();
		
		for(int i=0;i<int.Parse(buffer);i++){
			string[]	item = ((MSG_paser)msg).NextTocken().Split(':');
			string		per = ((MSG_paser)msg).NextTocken();
			
			GachaListInfo  info = new GachaListInfo();
			if(int.Parse(item[0]) < 20){
				info._Name = AManager.instance.get_NormalItem(int.Parse(item[0])).Name;
				info._cnt = item[1];
				info._Percent = per;
			}else{
				info._Name = AManager.instance.Get_Parts(int.Parse(item[0])).Name;
				info._cnt = item[1];
				info._Percent = per;
			}
			infoList.Add(info);
		}
		
		// Weights are summed and each becomes its share of the total with one decimal: weights 30
		// and 10 give 40, so 30/40*100 = 75.0% and 25.0%.
		float falseValue = 0;
		for(int i=0;i<infoList.Count;i++)
			falseValue += int.Parse(infoList[i]._Percent);
		
		for(int i=0;i<infoList.Count;i++)
		{
			GachaListInfo info = infoList[i];
			float per = float.Parse(info._Percent)/falseValue*100;
			info._Percent = string.Format("{0:F1}", per)+"%";
			infoList[i] = info;
		}
		// The premium table is fetched only after the normal one is parsed, so both lists exist
		// when Open runs.
		request_GachaList_Premiume();
	}
	
	/// <summary>
	/// Same parsing and percentage steps as recived_Gachalist, applied to the premium table.
	/// </summary>
	private void recived_preminum(object msg)
	{	
		Debug.Log("프리미엄 리스트 겟.");
		infoList_premium = new List<GachaListInfo>();
		string buffer = ((MSG_paser)msg).NextTocken();
		
		for(int i=0;i<int.Parse(buffer);i++){
			string[]	item = ((MSG_paser)msg).NextTocken().Split(':');
			string		per = ((MSG_paser)msg).NextTocken();

			GachaListInfo  info = new GachaListInfo();
			if(int.Parse(item[0]) < 20){
				info._Name = AManager.instance.get_NormalItem(int.Parse(item[0])).Name;
				info._cnt = item[1];
				info._Percent = per;
			}else{
				info._Name = AManager.instance.Get_Parts(int.Parse(item[0])).Name;
				info._cnt = item[1];
				info._Percent = per;
			}
			infoList_premium.Add(info);
		}
		
		float falseValue = 0;
		for(int i=0;i<infoList_premium.Count;i++)
			falseValue += int.Parse(infoList_premium[i]._Percent);

		for(int i=0;i<infoList_premium.Count;i++)
		{
			GachaListInfo info = infoList_premium[i];
			float per = float.Parse(info._Percent)/falseValue*100;
			info._Percent = string.Format("{0:F1}", per)+"%";
			infoList_premium[i] = info;
		}
		Open();
	}

	public void normal_GachaPlay()
	{
		CallBack = null;
		CallBack = recived_Item;
		// Records which ticket the later reply must consume: false for normal ticket item 10, true
		// for premium item 11.
		tickettype = false;
		Net_ST.I.Register( this );
		Net_ST.I.Call_GachaUse("normal");
	}

	public void premium_GachaPlay()
	{
		CallBack = null;
		CallBack = recived_Item;
		tickettype = true;
		Net_ST.I.Register( this );
		Net_ST.I.Call_GachaUse("premium");
	}
	
	//	138307_수정
	//	재화 차감 및 추가 코드 삭제
	private string backupidx = string.Empty;
	private bool tickettype = false;
	
	//	뽑은 아이템 --> 파츠 정보를 전달 받는다.
	void recived_Item(string msg)
	{
		AManager.instance.cameraColliderDelay(1f);
		Debug.LogWarning("뽑기 아이템 : " + msg);
		string[] 	item = msg.Split(':');
		// The drawn id stays in backupidx until save_Done has passed it to the view, and is
		// cleared there.
		backupidx = item[0];
		
		// Ids below 20 are added as normal items with the count from the reply; other ids are
		// added as parts and appended to MyAllParts. Either way one ticket, chosen by tickettype,
		// is removed locally before saving.
		if(int.Parse(backupidx) < 20)
		{
			//	140603_수정
			//	뽑기 아이템 획득 로직에 대한 수정
			//	일반 아이템 추가
			AManager.GetManager().Userinfo.normalitems.Add_NormalItem(int.Parse(backupidx), int.Parse(item[1]));
			
			//	사용된 뽑기권 삭감
			if(!tickettype) {
				int useIndex10 = 10;
				AManager.GetManager().Userinfo.normalitems.Remove_NormalItem(ref useIndex10, 1);
			}
			else
			{
				int useIndex11 = 11;
				AManager.GetManager().Userinfo.normalitems.Remove_NormalItem(ref useIndex11, 1);
			}
				
			string backup = AManager.GetManager().Userinfo.normalitems.get_ItemSerialize();
			
			Net_ST.I.Register( this );
			CallBack = null;
			CallBack = save_Done;
			
			// The save reply comes back as VALUE_SET and reaches save_Done.
			Net_ST.I.Call_PrivateValSet("normal_items", backup);
		}
		else
		{
			//	140603_수정
			//	뽑기 아이템 획득 로직에 대한 수정
			//	파츠 아이템 추가
			AManager.GetManager().Userinfo.partsitems.Add_PartItems(int.Parse(backupidx), false);
			AManager.GetManager().Userinfo.partsitems.MyAllParts.Add(int.Parse(backupidx));

			//	사용된 뽑기권 삭감
			if(!tickettype) {
				int useIndex10 = 10;
				AManager.GetManager().Userinfo.normalitems.Remove_NormalItem(ref useIndex10, 1);
			}
			else
			{
				int useIndext11 = 11;
				AManager.GetManager().Userinfo.normalitems.Remove_NormalItem(ref useIndext11, 1);
			}
				
			string backup = AManager.GetManager().Userinfo.normalitems.get_ItemSerialize();
			
			Net_ST.I.Register( this );
			CallBack = null;
			CallBack = save_Done;
			//	140828_파츠 정보 추가
			Net_ST.I.Call_PrivateValSet("all_parts|" + AManager.instance.ListToString(AManager.GetManager().Userinfo.partsitems.MyAllParts) + "|normal_items|"+backup);
		}
	}

	void save_Done(string msg)
	{
		Debug.Log(" ++++++ 저장 완료: " + msg + "");
		// The reveal plays only after the server has acknowledged the save.
		StartCoroutine(VIEW.normalGacha(int.Parse(backupidx)));
		backupidx = string.Empty;
	}
	
	public void Open()
	{
		StartCoroutine((AManager.GetManager().baseUI as GamePlay_Base).Camera_Collider(0.5f));
		if(Gacha_Manager.instance.Anims != null)
		{
			for (int i = 0; i < Gacha_Manager.instance.Anims.Length; i++)
				if (!Gacha_Manager.instance.Anims[i].isState)
					Gacha_Manager.instance.Anims[i].MoveIn();
		}
		
		// Each list view is sized from its table before Create, so both tables must already be
		// parsed.
		Gacha_Manager.instance.iteminfoListView_Normal.Count = infoList.Count;
		Gacha_Manager.instance.iteminfoListView_Normal.Create();
		
		Gacha_Manager.instance.iteminfoLiveView_Premeium.Count = infoList_premium.Count;
		Gacha_Manager.instance.iteminfoLiveView_Premeium.Create();
		
		//  140128_리뉴얼
		VIEW.onClicked_GachaTab();
	}
	
	public 	IEnumerator Close()
	{
		if(Gacha_Manager.instance.Anims!=null){
            //	120905_수정
            //  일부 애니메이션이 동작하지 않는 버그가 있어 수정
			for (int i = 0; i < Gacha_Manager.instance.Anims.Length; i++)
				if (Gacha_Manager.instance.Anims[i].isState)
					Gacha_Manager.instance.Anims[i].MoveOut();
		}
				
		// The 0.2 second wait lets the MoveOut animations run before the view is released and the
		// manager destroys its panel.
		yield return new WaitForSeconds(0.2f);
		//  140128_리뉴얼
		VIEW.Release();
		
		Gacha_Manager.instance.Release();
	}
}
