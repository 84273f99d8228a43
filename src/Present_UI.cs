/*
 * Drives the present box screen. Awake finds the beauty-count and tutorial widgets by path, and
 * Start fills the labels from common text ids. The click handlers close the menu, open help, or
 * ask for confirmation before claiming all items through Present_Model.Request_getAll. For
 * claim-all, it counts ETC mails and single-part mails in headerItems and compares the parts plus
 * owned parts against InvenMax. That comparison picks the popup text and the isparts argument.
 */
using UnityEngine;

public class Present_UI : MonoBehaviour 
{

	/// <summary>
	/// Label references set in the inspector and filled by SetLabel; each array may be empty.
	/// </summary>
	[System.Serializable]
	public class NGUILink
	{
		public UILabel beuatyMent;
		public UILabel msgMent;
		public UILabel presentMent;

		public UILabel[] buttonBeutyList;
		public UILabel[] buttonMsg;
		public UILabel[] buttonPresent;
		public UILabel buttonAll;
		public UILabel buttonHelp;
	}

	public Present_Model MODEL;

	public NguiAnim beautyCntAnim;
	public UILabel beautycntLabel;

	public NguiAnim helpAnim;

	public NGUILink gui;

	void Awake()
	{
		// The child paths are fixed; if the hierarchy changes, FindChild returns null and the
		// GetComponent call throws.
		this.beautyCntAnim = this.transform.FindChild ("BBS Panel/UI/Tab Buttons/beauty button/enable/Beauty Count").GetComponent<NguiAnim>();
		this.beautycntLabel = this.beautyCntAnim.transform.FindChild ("Label").GetComponent<UILabel>();
		this.beautycntLabel.text = AManager.instance.basic.BeautyValue.ToString ();

		this.helpAnim = this.transform.FindChild ("Tutorial").GetComponent<NguiAnim>();
	}

	void Start()
	{
		this.SetLabel();
	}

	/// <summary>
	/// Every label in an array gets the same text; the numbers are common-text ids.
	/// </summary>
	private void SetLabel()
	{
		this.gui.beuatyMent.text =  AManager.instance.get_CommonText(241);
		this.gui.msgMent.text =  AManager.instance.get_CommonText(239);
		this.gui.presentMent.text =  AManager.instance.get_CommonText(238);

		for (int i = 0; i < gui.buttonBeutyList.Length; ++i) {
			this.gui.buttonBeutyList [i].text = AManager.instance.get_CommonText (44);
		}
		for (int i = 0; i < gui.buttonMsg.Length; ++i) {
			this.gui.buttonMsg [i].text = AManager.instance.get_CommonText (42);
		}
		for (int i = 0; i < gui.buttonPresent.Length; ++i) {
			this.gui.buttonPresent [i].text = AManager.instance.get_CommonText (237);
		}
		this.gui.buttonAll.text = AManager.instance.get_CommonText (433);
		this.gui.buttonHelp.text = AManager.instance.get_CommonText (373);
	}

	public void uiOpen ()
	{
		this.beautyCntAnim.MoveIn ();
		this.helpAnim.MoveIn ();
	}

	public void onClick_Back ()
	{
		AManager.GetManager ().SubMenuPop (ENUM_GROUP.SUBMENU.UNKNOW);
	}

	/// <summary>
	/// normalCnt counts ETC headers, and packCnt counts headers that are neither ETC nor PACKAGE,
	/// that is, single-part mails.
	/// </summary>
	public void onClicked_AllRecived ()
	{
		if (Present_Control.instance.headerItems == null) {
			return;
		}
		if (Present_Control.instance.headerItems != null) {
			int normalCnt = 0;
			int packCnt = 0;

			for (int i = 0; i < Present_Control.instance.headerItems.Count; ++i) {
				if (Present_Control.instance.headerItems [i].type == ENUM_GROUP.ITEMTYPE.ETC) {
					normalCnt++;
					continue;
				}
				if (Present_Control.instance.headerItems [i].type == ENUM_GROUP.ITEMTYPE.PACKAGE) {
					continue;
				}
				packCnt++;
			}

			// Parts in mail plus owned parts decide whether parts fit. With InvenMax 30, 28 owned
			// and 1 in mail, 29 < 30, so everything can be claimed. When the total is over and ETC
			// mails exist, the popup confirms with false, so only normal items are taken.
			int myAllCount = packCnt + AManager.instance.partsitem.MyAllParts.Count;
			Debug.logger.Log (JalratoDebug.VALUE, "invenMax : " + AManager.instance.basic.InvenMax + " / mailParts : " + packCnt + " / myParts : " + AManager.instance.partsitem.MyAllParts.Count);
			// Branches are tested in order; a total equal to InvenMax with no ETC mails matches
			// none and shows no popup.
			if (myAllCount < AManager.instance.basic.InvenMax && normalCnt == 0) {
				// When OK is pressed, the EventDelegate calls allRecived by name with the bound
				// parameter.
				EventDelegate okFun = new EventDelegate (this, "allRecived");
				okFun.parameters [0] = new EventDelegate.Parameter (true);
				PopupManager.instance.AddPopup (AManager.instance.get_CommonText (223), AManager.instance.get_CommonText (194), ENUM_GROUP.POPUPTYPE.OK_CANCEL, okFun, null);
			} else if (myAllCount > AManager.instance.basic.InvenMax && normalCnt == 0) {
				PopupManager.instance.AddPopup (AManager.instance.get_CommonText (223), AManager.instance.get_CommonText (186), ENUM_GROUP.POPUPTYPE.OK, null, null);

			} else if (myAllCount < AManager.instance.basic.InvenMax && normalCnt > 0) {
				EventDelegate okFun = new EventDelegate (this, "allRecived");
				okFun.parameters [0] = new EventDelegate.Parameter (true);
				PopupManager.instance.AddPopup (AManager.instance.get_CommonText (223), AManager.instance.get_CommonText (194), ENUM_GROUP.POPUPTYPE.OK_CANCEL, okFun, null);
			} else if (myAllCount == AManager.instance.basic.InvenMax && normalCnt > 0) {
				EventDelegate okFun = new EventDelegate (this, "allRecived");
				okFun.parameters [0] = new EventDelegate.Parameter (true);
				PopupManager.instance.AddPopup (AManager.instance.get_CommonText (223), AManager.instance.get_CommonText (194), ENUM_GROUP.POPUPTYPE.OK_CANCEL, okFun, null);
			} else if (myAllCount > AManager.instance.basic.InvenMax && normalCnt > 0) {
				EventDelegate okFun = new EventDelegate (this, "allRecived");
				okFun.parameters [0] = new EventDelegate.Parameter (false);
				PopupManager.instance.AddPopup (AManager.instance.get_CommonText (223), AManager.instance.get_CommonText (195), ENUM_GROUP.POPUPTYPE.OK_CANCEL, okFun, null);
			} else if (packCnt == 0 && normalCnt > 0) {
				EventDelegate okFun = new EventDelegate (this, "allRecived");
				okFun.parameters [0] = new EventDelegate.Parameter (true);
				PopupManager.instance.AddPopup (AManager.instance.get_CommonText (223), AManager.instance.get_CommonText (194), ENUM_GROUP.POPUPTYPE.OK_CANCEL, okFun, null);
			}
		}
	}
	
	/// <summary>
	/// Reached only through the popup's EventDelegate, which finds it by name.
	/// </summary>
	void allRecived (bool isparts)
	{
		Present_Control.instance.MODEL.Request_getAll (isparts);
	}

	public void onClicked_Help ()
	{
		((GamePlay_Base)AManager.GetManager ().baseUI).Open_Help (ENUM_GROUP.SUBMENU.PRESENTBOX);
	}

	/// <summary>
	/// Clears MODEL, then destroys this component; this runs only when called explicitly.
	/// </summary>
	void Destroy ()
	{
		this.MODEL = null;
		Destroy (this);
	}

}
