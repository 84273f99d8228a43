/*
 * Fetches the ad list from the server and picks which ads to show. RequestEventURLs registers this
 * object and requests the public value. Event then handles the PUBLIC_VALUE reply: SetUrls parses
 * it into listData, SortDataToDisplay fills listDataToDisplay, and finally the manager opens the
 * first popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class FullScreenAd_Model : MonoBehaviour_Event
{
	const string selfPackageName = "com.example.mysassygirl";

	List<FullScreenAd_Data> listData = new List<FullScreenAd_Data>();
	public List<FullScreenAd_Data> ListData { get { return listData; } }

	List<FullScreenAd_Data> listDataToDisplay = new List<FullScreenAd_Data>();
	public List<FullScreenAd_Data> ListDataToDisplay { get { return listDataToDisplay; } }

	void Awake()
	{
		Init();
	}	//	End of Awake()

	void Init()
	{
	}	//	End of Init()

	//	@ -----------------------------	Server	---- begin
	public override void Event(MSG_TYPE _msg_type, object _msg)
	{
		switch(_msg_type)
		{
			case MSG_TYPE.PUBLIC_VALUE:
				{
					Debug.Log("[URLs]:" + ((MSG_paser)_msg).GetText());
					SetUrls((MSG_paser)_msg);

					SortDataToDisplay();
					FullScreenAd_Manager.instance.OpenFirstPopup();
				}
				break;

			case MSG_TYPE.VALUE_SET:
				break;

			default:
				{
					// Any message type other than PUBLIC_VALUE and VALUE_SET goes to the shared
					// server error handler.
					AManager.instance.Server_ErrorMsg(_msg_type, _msg);
				}
				break;
		}
	}	//	End of Event()

	public void RequestEventURLs()
	{
		Net_ST.I.Register(this);
		Net_ST.I.Call_PublicValue("event_urls|big");	// debug용
	}	//	End of RequestEventURLs()

	void SetUrls(MSG_paser _msg)
	{
		// The reply is read as a count followed by that many pairs of texture URL then link URL.
		// int.Parse throws if the first token is not a number.
		int count = int.Parse(_msg.NextTocken());

		listData.Clear();

		for(int i=0 ; i<count ; i++)
		{
			string adTextureURLString = _msg.NextTocken();
			string linkURLString = _msg.NextTocken();

			bool isGameRoll = false;
			if(linkURLString.Contains("market://"))
			{
				isGameRoll = true;
			}
			else
			{
				isGameRoll = false;
			}

			FullScreenAd_Data data = new FullScreenAd_Data(isGameRoll, string.Empty, adTextureURLString, linkURLString, false);

			listData.Add(data);
		}	//	End of for(count)
	}	//	End of SetUrls()

	void SortDataToDisplay()
	{
		if(listData.Count <= 0)
		{
			return;
		}

		// 우선 갯수 체크부터
		int gameRollCount = 0;
		for(int i=0 ; i<listData.Count ; i++)
		{
			if(listData[i].isGameRoll == true)
			{
				gameRollCount += 1;
			}
		}

		FullScreenAd_Data[] gameRolls = new FullScreenAd_Data[gameRollCount];

		int count = 0;
		for(int i=0 ; i<listData.Count ; i++)
		{
			if(listData[i].isGameRoll == true)
			{
				if(listData[i].linkURL.Contains(selfPackageName))
				{
					continue;
				}

				gameRolls[count] = listData[i];
				count += 1;
			}
		}	//	End of for

		// 게임롤 중에 하나.
		int rand = 0;
		if(count > 0)
		{
			// The int overload of Random.Range excludes its upper bound, so rand picks only among
			// filled slots. At most one game roll is added, ahead of the non-game-roll entries in
			// their original order.
			rand = Random.Range(0, count);	//	랜덤 갯수 내에서만.
			listDataToDisplay.Add(gameRolls[rand]);
		}

		for(int i=0 ; i<listData.Count ; i++)
		{
			if(listData[i].isGameRoll == false)
			{
				listDataToDisplay.Add(listData[i]);
			}
		}	//	End of for

		for(int i=0 ; i<listDataToDisplay.Count ; i++)
		{
			Debug.Log(listDataToDisplay[i].ToString());
		}
	}	//	End of SortDataToDisplay()

	void SendInstalledGames()
	{
		Net_ST.I.Register(this);
		Net_ST.I.Call_PrivateValSet("");
	}	//	End of SendInstalledGames()
	//	@ -----------------------------	Server	---- end

	public void Release()
	{
		listData.Clear();
		listData = null;

		listDataToDisplay.Clear();
		listDataToDisplay = null;

		Destroy(this);
	}
};
