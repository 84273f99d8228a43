/*
 * Attendance popup that fills each day slot with its reward and then marks the days already
 * attended. Start sets the labels, pushes the ATTENDANCE submenu and requests the public value
 * login_goods. Its reply is parsed into the slots and triggers a request for the private value
 * login_combo, whose reply places the check marker. Awake stores the static instance that Release
 * clears.
 */
using System;
using UnityEngine;

public class AttendanceObject : MonoBehaviour_Event
{
	[Serializable]
	public class NGUILink {
		public UILabel title;
		public UILabel ment;
		public UILabel thank;
	}
	
	
	public static AttendanceObject instance = null;

	public GameObject m_panel;
	public GameObject m_check;

	public NGUILink gui = null;

	void Awake()
	{
		instance = this;
	}

	void Start ()
	{
		SetLabel();
		AManager.GetManager().SceneStack.Peek().Push (ENUM_GROUP.SUBMENU.ATTENDANCE);
		Init ();
	}

	void SetLabel()
	{
		gui.title.text = AManager.instance.get_CommonText(288);
		gui.ment.text = AManager.instance.get_CommonText(289);
		gui.thank.text = AManager.instance.get_CommonText(290);

	}
	
	void Init()
	{
		// Hidden until the login_combo reply moves it onto the current day.
		m_check.SetActive (false);

		Net_ST.I.Register (this);
		Net_ST.I.Call_PublicValue ("login_goods");
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Once the marker's animation reports a pause, it is set to loop on animation 40003.
		if( true == m_check.GetComponent<AF_SPRITE_ANI>().m_isPause )
		{
			m_check.GetComponent<AF_SPRITE_ANI>().m_isLoop = true;
			m_check.GetComponent<AF_SPRITE_ANI>().SetAnimation(40003);
		}
	}

	public void onClocked_Closed()
	{
		AManager.instance.cameraColliderDelay(0.5f);
		AManager.GetManager().SubMenuPop (ENUM_GROUP.SUBMENU.UNKNOW);
	}

	public override void Event (MSG_TYPE _msg_type, object _msg) 
	{
		switch (_msg_type) 
		{
		case MSG_TYPE.PUBLIC_VALUE:
			Debug.Log("[login_goods]:" + (_msg as MSG_paser).GetText());
			Parse (_msg as MSG_paser);
			Net_ST.I.Call_PrivateValGet ("login_combo");
			break;
			
		case MSG_TYPE.VALUE_GET:
			// The count marks the current day: with 2, days 0 and 1 play their check tween and day
			// 2 gets the marker, so the slot named Sprite day plus the count must exist.
			int cnt = int.Parse( (_msg as MSG_paser).NextTocken() );
			for( int i = 0; i <= cnt; ++i )
			{
				Transform child = m_panel.transform.Find("Sprite day" + i);
				if( i == cnt )
				{
					m_check.SetActive(true);
					m_check.transform.position = child.position;
				}
				else 
				{
					TweenScale tween = child.Find ("Sprite check").GetComponent<TweenScale>();
					tween.ResetToBeginning();
					tween.Play(true);
				}
			}
			break;
		}
	}

	void Parse( MSG_paser _msg )
	{
		int cnt = int.Parse(_msg.NextTocken());
		for( int i = 0; i < cnt; ++i )
		{
			string key = _msg.NextTocken();
			string goods = _msg.NextTocken();
            if (string.IsNullOrEmpty(key))
                break;

			ItemSlotInfo slot = AManager.instance.get_NormalItem( int.Parse( goods.Split(':')[ 0 ] ) );
			// The key names the slot after Lo is stripped, e.g. Lo3 gives Sprite day3; goods is
			// id:count, e.g. 1001:5 shows that item's icon with x5, while a count of 1 hides the
			// label.
			int component = int.Parse(key.Replace("Lo", string.Empty));
			Transform child = m_panel.transform.Find("Sprite day" + component);
			UISprite icon = child.Find ("Sprite item").GetComponent<UISprite>();
			UILabel  count = child.Find ("Label count").GetComponent<UILabel>();

			int cashCount = int.Parse( goods.Split(':')[ 1 ] );

			icon.spriteName = slot.IconName;
			count.enabled = cashCount > 1;
			count.text = "x" + cashCount;
		}
	}


	/// <summary>
	/// Releases the instance.
	/// </summary>
	public void Release() {
		
		instance = null;
		
		m_panel = null;
		m_check = null;

			Destroy(this);
			Destroy(this.gameObject);
		
	}
	
}
