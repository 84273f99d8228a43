/*
 * Saves the player's cinema progress for the current target to the server and handles the server's
 * replies. Server_Save writes the inspector fields into that target's level record, serializes all
 * cinema data and sends it under the "cinema" key, while Event receives the replies.
 */
using System.Collections.Generic;

using UnityEngine;

using MiniJSON;

public class ChaterPlay_Edit : MonoBehaviour_Event
{
	public int playChapter = 0;
	public int playScene = 0;

	public int clearScene = 0;
	public List<int> clearChapter = new List<int>();
	public List<int> clearEnding = new List<int>();

	/// <summary>
	/// Success replies are only logged; any other message type goes to the shared error handler.
	/// </summary>
	public override void Event(MSG_TYPE _msg_type, object _msg)
    {
       string s_code = string.Empty;

		switch(_msg_type)
		{
			
			case MSG_TYPE.VALUE_SET:
				Debug.LogWarning("정상적으로 세이브 되었습니다.");
				break;

			case MSG_TYPE.VALUE_GET:
                UnityEngine.Debug.Log((_msg as MSG_paser).GetText());
				break;

			case MSG_TYPE.PUBLIC_VALUE:
				Debug.Log((_msg as MSG_paser).GetText());
				break;

			default:
				AManager.instance.Server_ErrorMsg( _msg_type, _msg );
				break;
		}
	}


	//세이브
	public void Server_Save()
	{
		UserInfomation_CinemaLevel.Cinmelevel cimeralevle = AManager.instance.targetLevel;
		// clearChap receives this component's list itself while endingChap gets a new copy, and
		// choiceif is reset to empty on every save.
		cimeralevle.clearChap = this.clearChapter;
		cimeralevle.clearScene = this.clearScene;
		cimeralevle.choiceif = new Dictionary<int, int>();
		cimeralevle.endingChap = new List<int>(this.clearEnding);
		cimeralevle.playChap = this.playChapter;
		cimeralevle.playScene = this.playScene;

		AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target] = cimeralevle;

		string data = AManager.JsonSerialize<UserInfomation_CinemaLevel>(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);

		Net_ST.I.Register(this);
		Net_ST.I.Call_PrivateValSet("cinema", data);
	}

	public void Get_ChargeTime()
	{
		Net_ST.I.Register(this);
		Net_ST.I.Call_PrivateValGet("heart");
	}
}
