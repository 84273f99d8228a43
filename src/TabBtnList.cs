/*
 * Button handlers that pass an item category to the TabBtnEvent singleton, plus Release to drop
 * the button references.
 */
using System.Collections.Generic;
using UnityEngine;

public class TabBtnList : MonoBehaviour
{
    public List<UIButton> btnList;


    public void Test()
	{
		Debug.Log("Test) ;");
	}

	public void callHair()
	{
		// Reading TabBtnEvent.instance creates a TabBtnEvent GameObject if none exists in the
		// scene.
		TabBtnEvent.instance.callHandler(ENUM_GROUP.ITEMTYPE.HAIR);
	}

	public void callEyes()
	{
	}

	public void callTops()
	{
		TabBtnEvent.instance.callHandler(ENUM_GROUP.ITEMTYPE.TOPS);
	}

	public void callBottoms()
	{
		TabBtnEvent.instance.callHandler(ENUM_GROUP.ITEMTYPE.BOTTOM);
	}

	public void callShoes()
	{
		TabBtnEvent.instance.callHandler(ENUM_GROUP.ITEMTYPE.SHOES);
	}

	public void callFaces()
	{
		TabBtnEvent.instance.callHandler(ENUM_GROUP.ITEMTYPE.FACE);
	}

	public void Release()
	{
		if (btnList != null)
		{
			for (int i = 0; i < btnList.Count; i++)
			{
				// Each entry is cleared before the list is dropped, so any other holder of the
				// same list also loses the button references.
				btnList[i] = null;
			}
			btnList = null;
		}
	}
}
