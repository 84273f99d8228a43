/*
 * Friend-list sub-panel inside the SNS screen. Open activates the panel, slides it in and builds
 * one list slot per entry in SNSManager.instance.friendList. Close slides out and deactivates
 * after 0.3 s. Release tears down the list and destroys the object.
 */
using UnityEngine;
using System.Collections;
public class Friend_Control : SubPanel 
{
	[System.Serializable]
	public class NGUILink
	{
		public UILabel friendCount;
		public UILabel buttonList;
	}

	private UIPanel panel;
	private NguiAnim anim;

	public CListViewTest slotlist;
	public static Friend_Control instance;

	public Friend_Control.NGUILink gui;
	private void Awake()
	{
		instance = this;
		panel = transform.GetComponent<UIPanel> ();
		anim = transform.GetComponent<NguiAnim> ();
	}

	// Use this for initialization
	void Start () 
	{
		SetLabel ();
	}

	private void SetLabel()
	{
		// The count is read once here; later rebuilds in Open do not update this label.
		gui.friendCount.text = AManager.instance.get_CommonText(53) + " [ "+ slotlist.Count + " ] " ;
		gui.buttonList.text = AManager.instance.get_CommonText(58);
	}

	public override void Open ()
	{
		// 안고 있는 null체크.
		if (panel == null || anim == null) 
		{
			Debug.LogError (" 데이터가 널입니다.");
		}
		// panel 이 있을 경우.
		if (panel != null )
		{
			panel.gameObject.SetActive(true);
		}
		// 애니메이션 있을 경우.
		if(anim != null)
		{
			anim.MoveIn ();
		}

        if(slotlist != null)
        slotlist.Create(SNSManager.instance.friendList.Count);
	}

	public override IEnumerator Close ()
    {
        anim.MoveOut();
        yield return new WaitForSeconds(0.3f);
		panel.gameObject.SetActive (false);
	}

	public override void Release ()
	{
        instance = null;
        panel = null;
        anim = null;
        if(slotlist != null)
        slotlist.Release();
        slotlist = null;
        Destroy(this);
        Destroy(this.gameObject);
	}
}
