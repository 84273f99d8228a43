/*
 * Runs the gem charge screen and its Google Play billing. Start initializes GoogleIAB and queries
 * a fixed list of products. The server later sends a PUBLIC_VALUE key, which is decoded and used
 * to re-initialize billing and query again. ChargeSlotObject stores the chosen product in
 * selectSlot before buying. A VALUE_SET message then credits that slot's jewelry to the user's
 * cash, refreshes the top menu, saves the basic info and closes the submenu. The static accessor
 * finds or creates the single instance, and OnDestroy clears it.
 */
using ENUM_GROUP;
using Prime31;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class Charge_Manager : MonoBehaviour_Event
{
    public delegate void delegatecallback();
   

   public Charge_Manager.delegatecallback CallBack;

    public NguiAnim[] Anims;


    private ENUM_GROUP.CHARGE_MODE chargeMode;
   
    private UIButton closeButton;

    private static Charge_Manager current;
	string key = string.Empty;	

    /// <summary>
    /// The getter looks for the cached reference first, then for any Charge_Manager in the scene,
    /// and finally creates a new GameObject carrying one, so it never returns null.
    /// </summary>
    public static Charge_Manager instance {
        get {
            if (current == null) {
                current = FindObjectOfType(typeof(Charge_Manager)) as Charge_Manager;
            }
            if (current == null) {
                var obj = new GameObject("Charge_Manager");
                current = obj.AddComponent(typeof(Charge_Manager)) as Charge_Manager;
            }
            return current;
        }
        // OnDestroy assigns null here, so the next access searches the scene or creates a new
        // instance.
        set {
            current = value;
        }
    }

    [HideInInspector]
    public bool isFirst = false;

    [HideInInspector]
    public ChargeSlotInfo selectSlot;

    void Awake()
    {
        closeButton = transform.FindChild("UI/Button/Back Button").GetComponent<UIButton>();
        // EventDelegate binds by method name, so renaming onClicked_Closed breaks the close button
        // without a compile error.
        closeButton.onClick.Add(new EventDelegate(this, "onClicked_Closed"));
    }

    public UIGrid CashGrid;

	void Start () 
	{
		string Tmp = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
		GoogleIAB.init(Tmp);
		GetQueryInventory ();
	}

    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string temp = string.Empty;
        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_SET:
                temp = (_msg as MSG_paser).NextTocken();

                // The credit comes from selectSlot, not from the message, so a slot must be
                // selected before the server answers.
                Received_BuyCash(selectSlot.jewelry);

                break;

			case MSG_TYPE.PUBLIC_VALUE:

				key = (_msg as MSG_paser).NextTocken();
			
				Debug.Log("key received");

				// 복호화
				key = AES.Decode(key);
			
				// 인게임 riq 키 설정
				GoogleIAB.init(key);
			
				// The query runs again after the decoded key has re-initialized billing, so the
				// inventory check uses that key.
				GetQueryInventory();
				ScreenManager.Instance.EndLoading();
				break;
            
            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }


    public void Open()
    {
        CashGrid.gameObject.SetActive(true);

        for (int i = 0; i < Anims.Length; i++)
        {
            Anims[i].MoveIn();
        }

        // Records CHARGEMODE on the current scene's submenu stack; the close button and
        // Received_BuyCash leave through SubMenuPop.
        AManager.GetManager().SceneStack.Peek().Push(SUBMENU.CHARGEMODE);
    }

    /// <summary>
    /// Must be run with StartCoroutine; the one-second wait lets the MoveOut animations play before
    /// the component and its GameObject are destroyed.
    /// </summary>
    public IEnumerator Close()
    {
        for (int i = 0; i < Anims.Length; i++)
        {
            Anims[i].MoveOut();
        }
        yield return new WaitForSeconds(1.0f);

        Destroy(this);
        Destroy(this.gameObject);
    }
	public void GetQueryInventory()
	{
		Debug.Log("소진템 검사.");
		
		string[] skus = new string[]
		{
			"com.glitter.mysassygirl.gem200",
			"com.glitter.mysassygirl.g500",
			"com.glitter.mysassygirl.gem1100",
			"com.glitter.mysassygirl.gem3600",
			"com.glitter.mysassygirl.gem6500"
		};
		
		GoogleIAB.queryInventory( skus );	

		return;
	}
    public void Received_BuyCash( int _cash)
    {
        Debug.Log("----캐쉬가 충전되었습니다.----");

        // Adds the selected slot's amount; for example, cash 300 plus jewelry 200 gives 500.
        AManager.GetManager().Userinfo.basic.Cash += selectSlot.jewelry;

        //상단메뉴 갱신
        ((GamePlay_Base)AManager.GetManager().baseUI).top_Menu.SetCash(selectSlot.jewelry);
        

        KakaoLinkManager.GetInstance().toastMessage("구매 되었습니다.");
        // Writes the updated basic info as JSON to BASIC_PATH immediately after the credit.
        AManager.JsonSerialize<UserInfomation_BasicInfo>(AManager.GetManager().Userinfo.basic, AManager.BASIC_PATH);

        AManager.GetManager().SubMenuPop(SUBMENU.UNKNOW);

        // Ends the loading icon that ChargeSlotObject.CallBy_Cash started before the purchase.
        ScreenManager.Instance.EndLoading();

    }


    void onClicked_Closed()
    {
        AManager.GetManager().SubMenuPop(SUBMENU.UNKNOW);
    }

    void OnDestroy()
    {
        if (Anims != null)
        {
            for (int i = 0; i < Anims.Length; i++)
            {
                Anims[i] = null;
            }
        }
        Anims = null;

        CashGrid = null;
        current = null;

        // Removes the close-button listener added in Awake before dropping the reference.
        closeButton.onClick.Clear();
        closeButton = null;
        instance = null;

        Destroy(this);
        Destroy(this.gameObject);
    }
}
