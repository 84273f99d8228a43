/*
 * Builds the per-target slot lists for the collection's other-story table and switches what the
 * collection UI shows for the selected target. Slot data comes from four encrypted text assets per
 * kind, which are decrypted with the DocsPin key and parsed as JSON. The results go into
 * Collection_Manager.instance.eventstorySlotInfo, with event slots added first and chapter-story
 * slots appended after them. set_Target fills the three ending slots from the cinema level in
 * album mode, or refreshes the list view otherwise, and the illustration methods show the ending
 * image on the shared UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using DocsPin;

using esLibs;

using ENUM_GROUP;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// 컬렉션 모델 클래스
/// </summary>
public class Collection_Model : MonoBehaviour 
{

	/// <summary>
	/// Gets the U.
	/// </summary>
	/// <value>The U.</value>
	Collection_UI UI
	{
		get
		{
			// Read through the manager on each use, so it needs the manager's UI to be set, which
			// the manager's Start does before calling load_StorySlot.
			return Collection_Manager.instance.UI;
		}
	}

	#region 슬롯 데이터 불러오기

	/// <summary>
	/// 슬롯 데이터 로드
	/// </summary>
	/// <param name="eventarray"></param>
	/// <param name="storyarray"></param>
	public void load_StorySlot(int[] eventarray, int[] storyarray)
	{
		// 이벤트와 챕터스토리를 로드한다
		load_Event(ref eventarray);
		// Must follow load_Event, because load_Story indexes the target lists created there.
		load_Story(ref storyarray);
	}

	/// <summary>
	/// 이벤트 데이터 불러오기
	/// </summary>
	/// <param name="array"></param>
	private void load_Event(ref int[] array)
	{
		// 스크립트에서 새로 불러올 파일의 이름들을 모아놓은 곳
		string[] fnames = new string[4]{"EventStory_lance", "EventStory_rey", "EventStory_chess", "EventStory_kail"};
		// DocsPin 불러옴.
		DocsRoot pin = GameObject.Find("DocsPin").GetComponent<DocsRoot>();
		TargetsName target = TargetsName.Jang;
		
		for(int i=0; i < fnames.Length; i++)
		{
			TextAsset texts = Resources.Load<TextAsset>(fnames[i]);
			// Without the hidden table the target's list stays empty (fnames follow TargetsName).
			if (texts == null) { Collection_Manager.instance.eventstorySlotInfo[(TargetsName)i] = new List<StorySlotInfo>(); continue; }
				
			byte [] data = texts.bytes;
			string str = esCrypto.decrypt(data, pin.cryptoKey);
				
			Resources.UnloadUnusedAssets();
				
			JObject jbj = JObject.Parse(str);
				
			List<StorySlotInfo> mInfos = new List<StorySlotInfo>();
				
			// Only the array's length is used: with {1, 2}, two slots are made with idx 1 and 2,
			// read from JSON keys "1" and "2".
			for(int j=0; j < array.Length; j++)
			{
				// 라벨 정보 할당
				StorySlotInfo mInfo = new StorySlotInfo();
				mInfo.idx = j+1;
				mInfo.eventtype = OtherStorySlot.SlotType.EVENT;
				mInfo.filename = jbj[mInfo.idx.ToString()]["filename"].ToString();
				mInfo.tip = jbj[mInfo.idx.ToString()]["unlock tip"].ToString();
				
				mInfos.Add(mInfo);
			}
				
			// File order maps to targets as 0 Jang, 1 Phil, 2 Im, 3 Ban.
			switch(i)
			{
				case 0:
				{
					target = TargetsName.Jang;
				}
				break;
					
				case 1:
				{
					target = TargetsName.Phil;
				}
				break;
					
				case 2:
				{
					target = TargetsName.Im;
				}
				break;
					
				case 3:
				{
					target = TargetsName.Ban;
				}
				break;
			}
			
			// Add throws if the key already exists, so loading events a second time into the same
			// dictionary fails.
			Collection_Manager.instance.eventstorySlotInfo.Add(target, mInfos);
		}
	}

	/// <summary>
	/// 챕터 스토리 데이터 불러옼 함수
	/// </summary>
	/// <param name="array">Array.</param>
	private void load_Story(ref int[] array)
	{
		string[] fnames = new string[4]{"AddStory_lance", "AddStory_rey", "AddStory_chess", "AddStory_kail"};
		DocsRoot pin = GameObject.Find("DocsPin").GetComponent<DocsRoot>();
		TargetsName target = TargetsName.Jang;
		
		for(int i=0; i < fnames.Length; i++)
		{
			TextAsset texts = Resources.Load<TextAsset>(fnames[i]);
			// A missing file leaves that target's list as load_Event built it.
			if (texts == null) continue;
			
			byte [] data = texts.bytes;
			string str = esCrypto.decrypt(data, pin.cryptoKey);
			
			Resources.UnloadUnusedAssets();
			
			JObject jbj = JObject.Parse(str);
			
			switch(i)
			{
				case 0:
				{
					target = TargetsName.Jang;
				}
				break;
					
				case 1:
				{
					target = TargetsName.Phil;
				}
				break;
					
				case 2:
				{
					target = TargetsName.Im;
				}
				break;
					
				case 3:
				{
					target = TargetsName.Ban;
				}
				break;
			}

			// With the manager's arrays {1, 2} and {1, 2, 3}, each list ends with 2 EVENT entries
			// followed by 3 ADDSTORY entries, both numbered from 1.
			List<StorySlotInfo> mInfos = Collection_Manager.instance.eventstorySlotInfo[target];
			
			for(int j=0; j < array.Length; j++)
			{
				StorySlotInfo mInfo = new StorySlotInfo();
				mInfo.idx = j+1;
				mInfo.eventtype = OtherStorySlot.SlotType.ADDSTORY;
				mInfo.filename = jbj[mInfo.idx.ToString()]["filename"].ToString();
				mInfo.tip = jbj[mInfo.idx.ToString()]["unlock tip"].ToString();
				
				mInfos.Add(mInfo);
			}
			
			Collection_Manager.instance.eventstorySlotInfo[target] = mInfos;
		}
		
	}
	

	#endregion

	/// <summary>
	/// UI 오픈 함수 호출
	/// </summary>
	/// <returns>The open.</returns>
	public IEnumerator Open()
	{
		yield return StartCoroutine(UI.UIOpen());
	}

	/// <summary>
	/// UI를 클로즈 시킨다
	/// </summary>
	/// <returns>The closed.</returns>
	public IEnumerator Closed()
	{
		yield return StartCoroutine(UI.UIClosed());
	}
	
	/// <summary>
	/// 선택한 타겟으로 변경하는 함수
	/// </summary>
	/// <param name="_name">Name.</param>
	public void set_Target(TargetsName _name)
	{
		Collection_Manager.instance.selectTarget = _name;

		// thisToggle is ALBUM, the enum's zero value, when it has never been set.
		if(Collection_Manager.instance.thisToggle == Collection_Manager.SelectToggle.ALBUM)
		{
			UserInfomation_CinemaLevel.Cinmelevel cine = AManager.instance.cinemaLevel.Level[_name];
			// Chapters 9, 11 and 13 unlock the bad, normal and happy endings; for Jang, slot 0
			// gets "jang_bad_icon".
			UI.endingSlots[0].Write(cine.endingChap.Contains(9), _name.ToString().ToLower()+"_bad_icon");
			UI.endingSlots[1].Write(cine.endingChap.Contains(11), _name.ToString().ToLower()+"_normal_icon");
			UI.endingSlots[2].Write(cine.endingChap.Contains(13), _name.ToString().ToLower()+"_happy_icon");
			UI.endingSlots[3].gameObject.SetActive(false);
		}
		else if(Collection_Manager.instance.thisToggle == Collection_Manager.SelectToggle.OTHERSTORY)
		{
			Collection_Manager.instance.viewEventList.Reset();
		}
	}

	/// <summary>
	/// 클리어 엔딩을 기록한다
	/// </summary>
	/// <param name="tex">Tex.</param>
	public void set_illrsutTexture(ref Texture2D tex)
	{
		// On null nothing is shown, and the texture already on the widget stays.
		if(tex == null)
		{
			Debug.logger.Log("일러스트 텍스쳐가 널입니다.");
			return;
		}

		UI.illrustAnim.gameObject.SetActive(true);

		UI.illrustTexture.mainTexture = tex;
		UI.illrustAnim.MoveIn();
	}

	/// <summary>
	/// 클리어 엔딩을 화면에 보여준다.
	/// </summary>
	/// <returns>The illrust texture.</returns>
	public void get_illrustTexture()
	{
		// Unlike set_illrsutTexture, this pushes the ending-screen submenu before showing the
		// cached image.
		AManager.GetManager().SceneStack.Peek().Push(SUBMENU.COLLECTION_ENDINGSCREEN);
		UI.illrustAnim.gameObject.SetActive(true);
		
		UI.illrustAnim.MoveIn();
	}

	public void Release()
	{
		Destroy(this);
	}
}
