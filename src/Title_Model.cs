/*
 * Compares the server's version number with the local one when a PUBLIC_VALUE reply arrives, and
 * isApkVer picks whether the app build or the resource set is checked. An older app build shows a
 * popup whose OK opens the store page and quits. An older resource set opens the patch flow with
 * the server version. An up-to-date client sets Net_ST.I.isOk to false. Other message types go to
 * the manager's server error handler.
 */
using UnityEngine;

public class Title_Model : MonoBehaviour_Event
{	
	/// <summary>
	/// True compares clientVersion; false compares resourceVersion.
	/// </summary>
	public bool isApkVer = false;

	private void Start()
	{
		Debug.logger.Log(JalratoDebug.START, name + "/Title_Model");
	}
	public override  void Event(MSG_TYPE _msg_type, object _msg)
	{
		string msg = string.Empty;
		switch(_msg_type)
		{
		case MSG_TYPE.PUBLIC_VALUE:
			
			msg = ((MSG_paser)_msg).GetText();
			
			VersionCheck(msg);
			
			break;
		default:
			AManager.instance.Server_ErrorMsg(_msg_type, _msg);
			break;
		}
	}
	
	private void VersionCheck(string _ver)
	{
		int nVer = 0;
		
		// A reply that is not an integer shows an error popup instead.
		if(int.TryParse (_ver, out nVer))
		{
			if (isApkVer)
			{
				int m_nVer = GameManager.Instance.clientVersion;

				Debug.logger.Log(JalratoDebug.VALUE, "GameVer Client Ver : " + m_nVer + " / Server Ver : " + nVer);
				
				if (m_nVer < nVer) //ㄴ 클라이언트 버전이 작을때 
				{
					PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(193), ENUM_GROUP.POPUPTYPE.OK, new EventDelegate(UpdateMarket));
				}
				else
				{
					Net_ST.I.isOk = false;
					// Only the app branch stores the server version in PlayerPrefs.
					PlayerPrefs.SetInt("clientVer", nVer);
					PlayerPrefs.Save();
				}
			}
			else
			{
				int m_nVer = GameManager.Instance.resourceVersion;

				Debug.logger.Log(JalratoDebug.VALUE, "ResourceVer Client Ver : " + m_nVer + " / Server Ver : " + nVer);
				
				if (m_nVer < nVer) //ㄴ 클라이언트 버전이 작을때 
				{
					StartCoroutine(Patch_Manager.instance.Open(nVer));
				}
				else
				{
					Net_ST.I.isOk = false;
				}
			}

		}
		else
		{
			PopupManager.instance.AddPopup(AManager.instance.get_CommonText(223), AManager.instance.get_CommonText(398), ENUM_GROUP.POPUPTYPE.OK);
		}
	}
	
	private void UpdateMarket()
	{
		KakaoLinkManager.GetInstance().openMarket_URL("market://details?id=com.example.game");
		Application.Quit();
	}
}
