/*
 * Root of a tutorial overlay. Awake registers it as the static instance and adds the Model and UI
 * components to fixed child objects, and Start pushes the tutorial entry onto the scene stack on
 * top. OpenType records which submenu's tutorial to show before running the model's Open. Closed
 * waits for the model's close coroutine, delays the camera colliders, then releases both parts and
 * destroys the whole object.
 */
using UnityEngine;
using System.Collections;

public class Tutorial_Manager : MonoBehaviour {
	public static Tutorial_Manager instance;
	
	private Tutorial_Model _model; 
	private Tutorial_UI _ui; 
	
	public ENUM_GROUP.SUBMENU sub_Name;
	public Tutorial_Model MODEL
	{
		set
		{
			_model = value;
		}
		get
		{
			return _model;
		}
	}
	public Tutorial_UI UI
	{
		set
		{
			_ui = value;
		}
		get
		{
			return _ui;
		}
	}
	void Awake()
	{
		instance = this;
        MODEL = transform.FindChild("Model").gameObject.AddComponent<Tutorial_Model>();
        UI = transform.FindChild("UI").gameObject.AddComponent<Tutorial_UI>();
	}
	
	void Start()
	{
		AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.TUTORIAL);
	}
	
	
	
	public void OpenType(ENUM_GROUP.SUBMENU scenename)
	{
        // This must be set before Open runs, because Set_Tutorial finds the step range by this
        // enum's name.
        this.sub_Name = scenename;
		StartCoroutine(Open());
	}
	IEnumerator Open()
	{
		yield return StartCoroutine(MODEL.Open());
	}
	
   
	public IEnumerator Closed()
	{
		
		
		yield return StartCoroutine(MODEL.Closed()); 
		AManager.instance.cameraColliderDelay(0.5f);
		Release();
	}
	
	private void Release()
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
