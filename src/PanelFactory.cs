/*
 * Instantiates the full-screen ad popup prefab under the given root, strips "(Clone)" from its
 * name, hands it the ad data and calls Load, leaving the panel at zero scale.
 */
using UnityEngine;
using System;


public class PanelFactory : MonoBehaviour {

	
	public static GameObject CreateFullScreenAdPopupPanel(GameObject root, FullScreenAd_Data _data)
	{
		GameObject prefab = Resources.Load<GameObject>("Prefabs/Panel/FullScreenAdPopup Panel");
		
		GameObject go = NGUITools.AddChild(root, prefab);
		
		go.transform.localScale = Vector3.one;
		go.transform.localScale = Vector3.zero;
		go.name = go.name.Replace("(Clone)", string.Empty);
		
		go.GetComponent<FullScreenAd_Popup>().Data = _data;
		go.GetComponent<FullScreenAd_Popup>().Load();
		
		Resources.UnloadUnusedAssets();
		return go;
	}
}
