/*
 * Singleton root of the normal/fine ending popup. Awake attaches the model and UI components to
 * their child objects. Start places the popup and opens it, pushing ENDINGSELECT_NORMAL onto the
 * top scene's submenu stack. Closed waits for the close animation, then destroys everything.
 */
using System.Collections;
using UnityEngine;

public class EndingPopupNor_Manager : MonoBehaviour {

	public static EndingPopupNor_Manager instance = null;

	public EndingPopupNor_Model MODEL { get; set; }
	public EndingPopupNor_UI UI { get; set; }

	void Awake() {
		instance = this;

		MODEL = transform.FindChild("Model").gameObject.AddComponent<EndingPopupNor_Model>();
		UI = transform.FindChild("UI").gameObject.AddComponent<EndingPopupNor_UI>();
	}


	void Start() {
		transform.localPosition = VVector3.GetVector3(0, 0, -70);

		Open();
	}

	public void Open() {
		AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.ENDINGSELECT_NORMAL);
		MODEL.Open();
	}

	public IEnumerator Closed() {
		yield return StartCoroutine(MODEL.Closed());
		Release();
	}

	public void Release() {
		// Cleared before destruction so that the model and UI lookups through instance do not
		// reach a destroyed manager.
		instance = null;
		Destroy(this);
		Destroy(gameObject);
	}

}
