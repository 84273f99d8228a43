/*
 * Drives one ending slot in the collection album. Write either reveals the slot's icon and enables
 * its collider, or shows the hide overlay and disables the collider. A click on a revealed slot
 * shows the ending illustration: it reuses the texture already on the illustration widget when the
 * names match, and otherwise reads an asset bundle from the documents folder and hands its texture
 * to the collection model.
 */
using UnityEngine;
using ENUM_GROUP;

/// <summary>
/// Album ending slot.
/// </summary>
public class AlbumEndingSlot : MonoBehaviour 
{
	private UIButton slotTouch;
	private UISprite hideSprite;
	private UISprite slotImageSprite;
	
	/// <summary>
	/// 엔딩 이름 (톡폴더에서 따옴)
	/// </summary>
	public string illrustTextureName;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		slotTouch = this.transform.GetComponent<UIButton>();
		// The handler is bound by its method name, so the string must keep matching
		// onClicked_SlotTouch.
		slotTouch.onClick.Add(new EventDelegate(this, "onClicked_SlotTouch"));

		// Slots start untouchable; only Write(true) turns the collider back on.
		this.GetComponent<Collider>().enabled = false;

		hideSprite = this.transform.FindChild("hide spr").GetComponent<UISprite>();
		slotImageSprite = this.transform.FindChild("Texture").GetComponent<UISprite>();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{
	}

	public void Write(bool _open, string _name)
	{
		// 이름 뒤에 _icon을 자름
		illrustTextureName = _name.Replace("_icon", string.Empty);

		Debug.logger.Log(_open + " / " + illrustTextureName);

		if(_open == true)
		{
			this.hideSprite.gameObject.SetActive(false);
			this.GetComponent<Collider>().enabled = true;
			this.slotImageSprite.gameObject.SetActive(true);
			this.slotImageSprite.spriteName = _name;
		}
		else
		{
			this.hideSprite.gameObject.SetActive(true);
			this.GetComponent<Collider>().enabled = false;
			this.slotImageSprite.gameObject.SetActive(false);
		}
	}

	void onClicked_SlotTouch()
	{
		AManager.instance.cameraColliderDelay(0.5f);

		Debug.Log("엔딩 슬롯을 터치 하였습니다.");

		if(Collection_Manager.instance.UI.illrustTexture.mainTexture != null)
		{
			// A match means the widget already holds this ending, so it is shown again without
			// reading the bundle.
			if(Collection_Manager.instance.UI.illrustTexture.mainTexture.name == illrustTextureName)
			{
				Debug.Log("동일한 텍스쳐가 캐싱되어 있습니다.");
				
				Collection_Manager.instance.MODEL.get_illrustTexture();
			}
			else
			{
				Debug.logger.Log(illrustTextureName);
				
				string path = "Ending/";
				
				string docsPath = AManager.getPathForDocumentsFile(path + illrustTextureName + ".unity3d");
				Debug.logger.Log(docsPath);
				
				// The WWW is waited on here without yielding, and the bundle must already exist in
				// the documents folder.
				using (WWW data = new WWW(docsPath))
				{
					while (!data.isDone) { }
					if( !(string.IsNullOrEmpty(data.error)) )
					{
						Debug.LogError("Error");
					}
					
					Texture2D tex = data.assetBundle.mainAsset as Texture2D;
					Collection_Manager.instance.MODEL.set_illrsutTexture(ref tex);
					
					// Passing false frees the bundle but keeps the texture just handed to the
					// model.
					data.assetBundle.Unload(false);
				}

				Resources.UnloadUnusedAssets();
				
				Debug.Log("텍스쳐 로딩 성공.");
			}
		}
		else
		{
			Debug.logger.Log(illrustTextureName);
			
			string path = "Ending/";
			
			string docsPath = AManager.getPathForDocumentsFile(path + illrustTextureName + ".unity3d");
			Debug.logger.Log(docsPath);
			
			using (WWW data = new WWW(docsPath))
			{
				while (!data.isDone) { }
				if( !(string.IsNullOrEmpty(data.error)) )
				{
					Debug.LogError("Error");
				}
				
				Texture2D tex = data.assetBundle.mainAsset as Texture2D;
				Collection_Manager.instance.MODEL.set_illrsutTexture(ref tex);
				
				data.assetBundle.Unload(false);			
			}
			Resources.UnloadUnusedAssets();
			
			Debug.Log("텍스쳐 로딩 성공.");
		}
	}

	void OnDestroy()
	{
		// Unhooks the click delegate registered in Awake before the references are dropped.
		slotTouch.onClick.Clear();
		slotTouch = null;
		hideSprite = null;
		slotImageSprite = null;
		Destroy(this);
	}

}
