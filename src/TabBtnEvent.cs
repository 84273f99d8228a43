/*
 * Lazily resolved singleton: the instance getter finds an existing TabBtnEvent in the scene or
 * creates a GameObject that carries one, and Awake and OnDestroy keep the static reference matched
 * to the live component.
 */
using UnityEngine;

public class TabBtnEvent : MonoBehaviour
{
    private static TabBtnEvent _instance;

	public static TabBtnEvent instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = (FindObjectOfType(typeof(TabBtnEvent)) as TabBtnEvent);
			}
			if (_instance == null)
			{
				GameObject gameObject = new GameObject("TabBtnEvent");
				_instance = (gameObject.AddComponent(typeof(TabBtnEvent)) as TabBtnEvent);
			}
			return TabBtnEvent._instance;
		}
		set
		{
			TabBtnEvent._instance = value;
		}
	}

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		instance = null;
	}

	public void callHandler(ENUM_GROUP.ITEMTYPE _type)
	{
	}
}
