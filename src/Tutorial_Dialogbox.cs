/*
 * Tutorial speech box. It shows the message text and forwards each click to the tutorial model,
 * which either writes the next step or pops the submenu.
 */
using UnityEngine;
using System.Collections.Generic;
public class Tutorial_Dialogbox : MonoBehaviour 
{
	private UILabel msgLabel;
	private UIButton clickBtn;
	
    List<string> msgList;
    int cnt = 0;
	private void Awake()
	{
        msgList = new List<string>();
		msgLabel = transform.FindChild("Object/label").GetComponent<UILabel>();
		clickBtn = transform.FindChild("Object").GetComponent<UIButton>();
		clickBtn.onClick.Add(new EventDelegate(onClicked_Dialog));
		msgLabel.text = string.Empty;
	}
	public void View_Message(string msg)
	{	
        // Message data holds line breaks as a backslash followed by n. Those two characters are
        // turned into real newlines before display.
        msg = msg.Replace("\\n", "\n");
		msgLabel.text = msg;
	}
	

	
	private void onClicked_Dialog()
	{
		AManager.instance.cameraColliderDelay(0.23f);
		Debug.Log(" 튜토리얼 박스 클릭.");
		Tutorial_Manager.instance.MODEL.Dialogbox_Clicked();
	}
	
	public void Release()
	{
		msgLabel = null;
		clickBtn = null;
	}
}
