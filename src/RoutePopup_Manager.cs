/*
 * Singleton root of the bad/normal/happy route popup. Awake adds a model component and fetches the
 * UI component already on the UI child. Start places the popup and opens it. Closed plays the
 * close animation, then Release tears down the model, the UI and this object.
 */
using System.Collections;
using UnityEngine;

public class RoutePopup_Manager : MonoBehaviour {

	public static RoutePopup_Manager instance = null;

	public RoutePopup_Model MODEL { get; set; }
	public RoutePopup_UI UI { get; set; }

	void Awake() {
		instance = this;

		MODEL = transform.FindChild("Model").gameObject.AddComponent<RoutePopup_Model>();
		// GetComponent rather than AddComponent, because the UI's inspector-assigned fields must
		// already exist on the child.
		UI = transform.FindChild("UI").gameObject.GetComponent<RoutePopup_UI>();
	}


	void Start() {
		transform.localPosition = VVector3.GetVector3(0, 0, -70);

		Open();
	}

	public void Open() {
		try
		{
			AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.ROUTESELECT_POPUP);
		}
		catch { }
		MODEL.Open();
	}

	public IEnumerator Closed() {
		yield return StartCoroutine(MODEL.Closed());
		Release();
	}

	public void Release() {
		instance = null;
		MODEL.Release();
		MODEL = null;
		UI.Release();
		UI = null;
		Destroy(this);
		Destroy(gameObject);
	}

}
