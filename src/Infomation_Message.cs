/*
 * A scrolling notice banner. Event takes server messages and passes notice text to Set_Message.
 * Set_Message places the label at its own width and records the stop point as the negative panel
 * view width. Update then moves the label left each frame until it passes that point, and snaps it
 * back so the message loops. Close hides the banner; Release destroys both the component and its
 * object.
 */
using UnityEngine;
using MessageType;

public class Infomation_Message : MonoBehaviour_Event {
	public UILabel label;
	public UIPanel panel;
	public Vector3 pos;

	public float startx;
	public float endx;

	float timer = 0f;
	public string message;

	public UISprite texture;
	public UITexture IconTexture;
	
	public NguiAnim Anim;

	public bool isPlay = true;
	public float MaxCount = 41f;
    // Use this for initialization
    void Start () {
		if(Anim != null)
		{
			Anim.MoveIn ();
		}
		
		transform.localScale = Vector3.one;
	}

	#region 네트워크 부분
    /// <summary>
    /// Only NOTICE_1 and NOTICE_2 are shown; every other type goes to the manager's server error
    /// handler. A non-string payload becomes null through the as cast.
    /// </summary>
    public override void Event(MSG_TYPE _msg_type, object _msg)
    {
		Debug.logger.Log(JalratoDebug.SERVER,_msg_type + " / " +_msg.ToString());
        string str = string.Empty;
        switch (_msg_type)
        {
			case MSG_TYPE.NOTICE_1:
                str = _msg as string;
                Set_Message(str);
				break;
				
			case MSG_TYPE.NOTICE_2:
                str = _msg as string;
                Set_Message(str);
                break;

            default:
                AManager.instance.Server_ErrorMsg(_msg_type, _msg);
                break;
        }
    }
	#endregion

	public void Close()
	{
		if(Anim != null)
		{
			Anim.MoveOut();
		}
		
		gameObject.SetActive (false);
	}

	public void Set_Message(string msg)
	{
		message = msg;
		gameObject.SetActive(true);
		label.gameObject.SetActive(true);

		if(Anim != null && Anim.isState == false)
		{
			Anim.MoveIn();
		}

		label.text = message;
		// Example: a label 300 wide on a panel 800 wide starts at x = 300 and scrolls until x is
		// at or below -800.
		startx = label.localSize.x;
		label.transform.localPosition= VVector3.GetVector3(startx,0,0);
		endx = -panel.GetViewSize().x;

		if(IconTexture != null)
			IconTexture.transform.localPosition= -VVector3.GetVector3(texture.width/2f+35f,0,0);
	}

	void Update()
	{
		if(label.transform.localPosition.x > endx)
		{
			// t = 100 × deltaTime; at 60 fps that is about 1.67, which Slerp clamps to 1, so the
			// label reaches the point 2 units left in one frame.
			timer = 100f * Time.deltaTime;
			label.transform.localPosition =Vector3.Slerp(
				label.transform.localPosition, 
				VVector3.GetVector3(label.transform.localPosition.x -2,0,0),timer);
		}
		else
		{
			label.transform.localPosition = VVector3.GetVector3(startx, 0,0);
		}
		
		// The timer is recomputed every frame and carries nothing between frames.
		timer = 0;
	}

	public void Release()
	{
		label = null;
		panel = null;
		texture = null;
		Anim = null;
        Destroy(this);
        Destroy(gameObject);
	}
}
