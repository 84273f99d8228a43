/*
 * Runs the happy-ending popup. Awake adds Model and UI components to its child objects. Start
 * places the popup at z -70 and opens it, which pushes ENDINGSELECT_HAPPY onto the top scene's
 * submenu stack. Closed waits for the model to close, then releases both parts and destroys the
 * popup.
 */
using UnityEngine;
using System.Collections;
//엔딩 팝업 매니저
public class EndingPopupHpy_Manager : UnityEngine.MonoBehaviour
{	
	public static EndingPopupHpy_Manager instance = null;
	public EndingPopupHpy_Model MODEL { get; set; }
	public EndingPopupHpy_UI UI { get; set; }

	void Awake ()
	{
		instance = this;
		MODEL = transform.FindChild("Model").gameObject.AddComponent<EndingPopupHpy_Model>();
		UI = transform.FindChild("UI").gameObject.AddComponent<EndingPopupHpy_UI>();
	}

	void Start ()
	{
		transform.localPosition = VVector3.GetVector3(0, 0, -70);
		Open();
	}

	public void Open()
    {
		AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.ENDINGSELECT_HAPPY);
		//이모델
		MODEL.Open();
	}

	public IEnumerator Closed()
    {
		//자신을 닫는다.
		yield return StartCoroutine(MODEL.Closed());
		Release();
	}

	public void Release()
    {
		instance = null;

		MODEL.Release();
		MODEL = null;
		UI.Release();
		UI = null;
		
		Destroy(this);
		Destroy(gameObject);
	}
}
