/*
 * Passes result data from the manager to the UI, which it reaches through the manager's singleton.
 * It stores the intro and loop animation ids and the previous lovability, loads the target
 * character's texture from an asset bundle, and picks the result message for the current target
 * and rank. Open sets the SD icon before the UI opens, and the UI calls set_LoopAni back once the
 * intro has played.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class StyleResult_Model : MonoBehaviour 
{
	#region UI and MODEL
	public StyleResult_UI UI { get { return StyleResult_Manager.instance.UI; } }
	#endregion
	#region VARIABLE
	/// <summary>
	/// Lovability before this result on a 0 to 100 scale. The UI multiplies it by 0.01 to get the
	/// slider's starting value.
	/// </summary>
	public int backuplovly;
	/// <summary>
	/// Intro and loop animation ids. The intro is applied at once, and the loop is applied only
	/// when the UI calls set_LoopAni.
	/// </summary>
	private GOOD_FEELING gf_0, gf_1;
	#endregion
	#region FUNC
	public IEnumerator Open()
	{
		UI.set_SDIcon();
		yield return StartCoroutine (UI.uiOpen ());
	}
	
	public IEnumerator Closed()
	{
		yield return StartCoroutine (UI.uiClosed ());
	}
	
	public void set_MsgLabel(string _msg)
	{
		UI.set_MSGLabel (_msg);
	}
	public void set_AFAni(GOOD_FEELING _sid,GOOD_FEELING _lid)
	{
		gf_0 = _sid;
		gf_1 = _lid;
		UI.set_AFAnimation ((int)gf_0);
	}
	
	public void set_LoopAni()
	{
		UI.set_AFAnimation((int)gf_1,true);
	}
	
	public void set_Lovable(float _value)
	{
		UI.set_lovable (_value);
	}
	/// <summary>
	/// Loads Character/&lt;target in lower case&gt;_default.unity3d from the documents path and
	/// passes its main asset to the UI as a texture. Unload(false) drops the bundle but keeps the
	/// loaded texture, then UnloadUnusedAssets frees what nothing references.
	/// </summary>
	public IEnumerator set_loadCharacter(ENUM_GROUP.TargetsName _tname)
	{
		string target = _tname.ToString().ToLower ();
		string folder = "Character/";
		string fileName = AManager.getPathForDocumentsFile (folder + target + "_default.unity3d");
		Debug.logger.Log (fileName);
		using (WWW www = new WWW (fileName)) 
		{
			yield return www;
			if (!string.IsNullOrEmpty (www.error))
			{
				Debug.LogError("Error");
			}
			Texture2D tex = www.assetBundle.mainAsset as Texture2D;
			UI.set_character(ref tex);
			www.assetBundle.Unload (false);
		}
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Each target has four consecutive text ids for S, A, B and C: Jang 111 to 114, Phil 115 to
	/// 118, Im 119 to 122, Ban 123 to 126. For example, Phil with A gives text 116. Any other
	/// target or rank returns string.Empty.
	/// </summary>
	public string get_ResultMessage(string rnk)
	{	
		string _msg = string.Empty;
		switch(AManager.instance.basic.target)
		{
		case ENUM_GROUP.TargetsName.Jang:
			if(rnk == "S")
				_msg = AManager.instance.get_CommonText(111);
			else if(rnk == "A")
				_msg = AManager.instance.get_CommonText(112);
			else if(rnk == "B")
				_msg = AManager.instance.get_CommonText(113);
			else if(rnk == "C")
				_msg = AManager.instance.get_CommonText(114);
			break;
		case ENUM_GROUP.TargetsName.Phil:
			if(rnk == "S")
				_msg = AManager.instance.get_CommonText(115);
			else if(rnk == "A")
				_msg = AManager.instance.get_CommonText(116);
			else if(rnk == "B")
				_msg = AManager.instance.get_CommonText(117);
			else if(rnk == "C")
				_msg = AManager.instance.get_CommonText(118);
			break;
		case ENUM_GROUP.TargetsName.Im:
			if(rnk == "S")
				_msg = AManager.instance.get_CommonText(119);
			else if(rnk == "A")
				_msg = AManager.instance.get_CommonText(120);
			else if(rnk == "B")
				_msg = AManager.instance.get_CommonText(121);
			else if(rnk == "C")
				_msg = AManager.instance.get_CommonText(122);
			break;
		case ENUM_GROUP.TargetsName.Ban:
			if(rnk == "S")
				_msg = AManager.instance.get_CommonText(123);
			else if(rnk == "A")
				_msg = AManager.instance.get_CommonText(124);
			else if(rnk == "B")
				_msg = AManager.instance.get_CommonText(125);
			else if(rnk == "C")
				_msg = AManager.instance.get_CommonText(126);
			break;
		}
		Debug.logger.Log("rank : " + rnk + "/msg : " + _msg);
		return _msg;
	}
	#endregion
	#region RELEASE
	/// <summary>
	/// Destroys only this component, not its GameObject.
	/// </summary>
	public void Release()
	{
		Destroy (this);
	}
	#endregion
}
