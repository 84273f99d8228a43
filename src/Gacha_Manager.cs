/*
 * Hosts the gacha panel as a SubPanel: it publishes itself through the static instance, fills its
 * heading and button labels from common text on Start, and hands Open and Close to the Gacha_Model
 * in MODEL. Gacha_Model and Gacha_View reach the animations and the two item list views through
 * that static instance, so it must be set before Open runs. Release clears those references and
 * destroys the panel.
 */
using System.Collections.Generic;
using System.Collections;
using System;

using UnityEngine;
using ENUM_GROUP;

public class Gacha_Manager : SubPanel
{
	/// <summary>
	/// Set in Awake and cleared in Release; the model and view read it, so it is null after
	/// Release.
	/// </summary>
	public static Gacha_Manager instance;

	public NguiAnim[] Anims;
	
	public Gacha_Model MODEL;
	public CListView_GachaInfomation iteminfoListView_Normal;
	public CListView_GachaInfomation_Pre iteminfoLiveView_Premeium;

	[System.Serializable]
	public class NGUILink
	{
		public UILabel noramlDraw;
		public UILabel premiumDraw;
		public UILabel drawMent;
		public UILabel[] buttonDraw;
		public UILabel[] buttonInfo;
		
		public UILabel buttonNormalDraw;
		public UILabel buttonPremiumDraw;
	}
	public NGUILink gui;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		Debug.logger.Log(JalratoDebug.START, name + "/Gacha_Manager");
		SetLabel();
	}
	
	private void SetLabel()
	{
		gui.noramlDraw.text = AManager.instance.get_CommonText(314);
		gui.premiumDraw.text = AManager.instance.get_CommonText(315);
		gui.drawMent.text = AManager.instance.get_CommonText(313);
		
		for(int i=0;i<gui.buttonDraw.Length;i++)
		{
			gui.buttonDraw[i].text = AManager.instance.get_CommonText(10);
		}
		
		for(int i=0;i<gui.buttonInfo.Length;i++)
		{
			gui.buttonInfo[i].text = AManager.instance.get_CommonText(310);
		}
		
		gui.buttonNormalDraw.text = AManager.instance.get_CommonText(312);
		gui.buttonPremiumDraw.text = AManager.instance.get_CommonText(311);
	}
	
	public override void Open()
	{
		MODEL.request_GachaList();
	}
	
	public override IEnumerator Close()
	{
		yield return StartCoroutine(MODEL.Close());
	}

	/// <summary>
	/// Called at the end of Gacha_Model.Close after its fade-out; it releases both list views
	/// before destroying the component and its GameObject.
	/// </summary>
	public override void Release ()
	{
		if(Anims != null)
		{
			for (int i = 0; i < Anims.Length; i++)
				Anims[i] = null;
		}
		Anims = null;
		Gacha_Manager.instance = null;
		
		this.iteminfoListView_Normal.Release();
		this.iteminfoListView_Normal = null;
		
		this.iteminfoLiveView_Premeium.Release();
		this.iteminfoLiveView_Premeium = null;
		
		GameObject.Destroy (this);
		GameObject.Destroy(gameObject);
	}
}
