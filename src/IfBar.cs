/*
 * Drives one selectable branch option in a cinema dialogue. setBar fills it with text, a branch
 * index, a linked branch and a lovly amount, and Clicked resolves the choice. A click either goes
 * straight to the linked branch, or first adds the bar's lovly to the current target's level,
 * saves the branch key and sends the serialized level data to the server. The non-error paths end
 * in delayCall. It is reached either directly or through Event when the server answers with
 * VALUE_SET.
 */
using UnityEngine;
using System.Collections;

public class IfBar : MonoBehaviour_Event{

	private UILabel contlabel = null;
	public UILabel contentLabel
	{
		get
		{
			if( contlabel == null )
			{
				// Looks up the child named Content on first use. After Release nulls the field,
				// the next read searches again.
				contlabel = transform.FindChild("Content").GetComponent<UILabel>();	
			}
			return contlabel;
		}
		set
		{
			contlabel = value;
		}
	}

    public UISprite contentSprite;

	public NguiAnim anims;

    int idx = 0;
    public int no = 0;
    public int linked = 0;
    public int lovly { get; set; }

    public UIToggle toggle;
    UIButton button;

	/// <summary>
	/// Binds the button to Clicked by method name and hides the bar until it is activated. If there
	/// is no child named Hint, the lookup throws.
	/// </summary>
	private void Start()
	{
		anims = transform.GetComponent<NguiAnim>();
		toggle = transform.GetComponent<UIToggle>();
        button = this.GetComponent<UIButton>(); 
        button.onClick.Clear();
        button.onClick.Add(new EventDelegate(this, "Clicked"));
        this.gameObject.SetActive(false);

        hintObject = transform.FindChild("Hint").gameObject;
        hintObject.SetActive(false);
	}

    /// <summary>
    /// Start runs only once, so a re-activation rebinds the click here. button is null before Start
    /// and after Release, and then this is skipped.
    /// </summary>
    private void OnEnable()
    {
        if (button != null)
        {
            button.onClick.Clear();
            button.onClick.Add(new EventDelegate(this, "Clicked"));
        }
    }

    /// <summary>
    /// Clears the branch data so a reused bar cannot carry an old link or lovly into its next
    /// setBar.
    /// </summary>
    private void OnDisable()
    {
        idx = 0;
        no = 0;
        linked = 0;
        lovly = 0;
        if (hintObject != null)
        {
            hintObject.SetActive(false);
        }

    }

    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
        string _userId = string.Empty;
        switch (_msg_type)
        {
            case MSG_TYPE.VALUE_SET:
                _userId = ((MSG_paser)_msg).NextTocken();
                // The server accepted the save, so the flow goes on to the linked branch.
                StartCoroutine(delayCall());
                break;

            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }

    public void setBar(int _idx, int _no, string _msg, int _linked, int _lovly)
	{
        Debug.Log(_idx + "/" + _no + "/" + _msg + "/" + _linked+"/"+_lovly);
        // Restores the unselected look and re-enables clicks, undoing whatever setChoice or
        // setNotChoice left behind.
        contentLabel.color = new Color32(53, 0, 84, 255);
        contentSprite.color = Color.white;
        this.GetComponent<Collider>().enabled = true;
		toggle.Set( false, true );

        this.lovly = _lovly;
		idx = _idx;
        this.no = _no;

        contentLabel.text = _msg;
        this.linked = _linked;

        anims.MoveIn();
	}


    private GameObject hintObject;
    public void hint_View()
    {
        hintObject.SetActive(true);
    }
    /// <summary>
    /// Marks this bar as the already-chosen option, so a click on it skips saving.
    /// </summary>
    public void setChoice()
	{
        toggle.Set(true, true);
        contentLabel.color = Color.white;
        contentSprite.color = new Color32(0, 100, 100, 255);
        this.GetComponent<Collider>().enabled = true;

        selectbar = true;
	}
    bool selectbar = false;

    public void setNotChoice()
	{
		contentLabel.color = new Color32(53,0,84,255);
        contentSprite.color = Color.white;
        // Unchosen bars lose their collider, so only the chosen bar can be clicked.
        this.GetComponent<Collider>().enabled = false;
        selectbar = false;
	}

    public void Clicked()
	{
		PlayManager.instance.SetIfBar(false);
        Debug.Log("==================분기문 선택=================");
        if (selectbar)
        {
            StartCoroutine(delayCall());
            return;
        }

        /// 클라이언트 데이터 검사
        /// 호감도가 100이면 저장하지 않음 
        UserInfomation_CinemaLevel.Cinmelevel label = AManager.instance.targetLevel;
        // Example: a target at 90 with a bar worth 15 passes the check and is saved as 105. A
        // target already at 100 or more gets nothing added and nothing sent.
        if (label.lovly >= 100)
        {
            Debug.Log("호감도가 최대치이므로 서버로 저장 안한다.");
            StartCoroutine(delayCall());
            return;
        }

        // 저장 하려는 분기문 번호와 호감도 저장 후 서버 저장
        AManager.GetManager().Userinfo.cinemalevel.Save_SwitchKeyValue(AManager.GetManager().chapterid, idx);
        label.lovly += lovly;
        // label is written back into Level under the current target so the added lovly is part of
        // the data serialized below.
        AManager.GetManager().Userinfo.cinemalevel.Level[AManager.instance.basic.target] = label;
        
        // 서버 처리 호출
        string data = AManager.JsonSerialize(AManager.GetManager().Userinfo.cinemalevel, AManager.CINEMALEVEL_PATH);
		// Registering before the call lets Event receive the server's reply.
		Net_ST.I.Register(this);
        Net_ST.I.Call_PrivateValSet("cinema", data);
	}

    /// <summary>
    /// Hides the hint item, waits 0.7 seconds, then requests the branch in linked and restores the
    /// auto button and wall. Deactivating the bar during the wait stops this coroutine, and
    /// OnDisable would also reset linked to 0.
    /// </summary>
    IEnumerator delayCall()
    {
        Debug.Log("==================분기문 서버 응답=================");

        Cinema_Manager.instance.set_HintItem(false);
        yield return new WaitForSeconds(0.7f);
        AManager.GetManager().baseUI.IfReQuest(linked);

        Cinema_Manager.instance.SetAutoButton(true);
        Cinema_Manager.instance.wallObj.SetActive(false);
    }

	public void Release()
	{
		anims.MoveOut();
		contentLabel = null;
		button = null;
	}
}
