/*
 * Shows one full-screen ad popup. Load pushes the popup onto the current scene stack and starts
 * Open. Open animates in and either loads the texture from a file cached under the URL's file name
 * or downloads and caches it. Clicking the ad opens data.linkURL. Closing animates out, destroys
 * the popup and asks the manager for the next one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class FullScreenAd_Popup : MonoBehaviour 
{
	UITexture adTexture;
	UIButton adButton;
	UIButton closeButton;
	NguiAnim nguiAnim;

	FullScreenAd_Data data;
	/// <summary>
	/// Must be set before Load, because Open and OnClickAd read its URLs.
	/// </summary>
	public FullScreenAd_Data Data
	{
		get { return data; }
		set { data = value; }
	}

	void Awake()
	{
		Init();
		// The close button stays hidden until Open has started the texture load.
		closeButton.gameObject.SetActive(false);
	}

	void Init()
	{
		adButton = transform.FindChild("Ad Button").GetComponent<UIButton>();
		adButton.onClick.Add(new EventDelegate(this, "OnClickAd"));
		adTexture = adButton.transform.FindChild("Ad Texture").GetComponent<UITexture>();
		closeButton = transform.FindChild("Close Button").GetComponent<UIButton>();
		closeButton.onClick.Add(new EventDelegate(this, "OnClickClose"));

		nguiAnim = transform.GetComponent<NguiAnim>();
	}	//	End of Init()

	void OnClickAd()
	{
		Application.OpenURL(data.linkURL);
	}	//	End of OnClickAd()

	void OnClickClose()
	{
		Unload();
	}	//	End of OnClickClose()

	IEnumerator DownloadTexture(string url)
	{
		using (WWW www = new WWW(url))
		{
			// Yielding the WWW waits for the request to finish. On an error the popup closes
			// instead of showing a texture.
			while(www.isDone == false)
			{
				yield return www;
			}

			if(string.IsNullOrEmpty(www.error) == false)
			{
				Debug.LogWarning(www.error);
				Unload();
				yield break;
			}
				 // download success!

			Debug.Log("downloaded texture");
			adTexture.mainTexture = www.texture;

			// The cache file is named after the URL's last path segment, the same name Open checks
			// for. Two URLs ending in the same file name therefore share one cache file.
			string fileName = Path.GetFileName(url);
			string path = AManager.getPathForDocumentsFile_2(fileName);

			File.WriteAllBytes(path, www.texture.EncodeToPNG());
		}

		yield return new WaitForEndOfFrame();
	}	//	End of DownloadTexture()

	void LoadTexture(string path)
	{
		Texture2D texture = null;

		byte[] bytes = File.ReadAllBytes(path);

		// The 2×2 size is a placeholder; LoadImage replaces it with the decoded image size.
		texture = new Texture2D(2, 2);
		texture.LoadImage(bytes);

		Debug.Log("loaded texture");
		adTexture.mainTexture = texture;
	}	//	End of LoadTexture()

	void ResizeTexture()
	{
		Debug.Log("Screen.width = " + Screen.width  + ", Screen.height = " + Screen.height);
		Debug.Log("original adTexture.width = " + adTexture.width + ", adTexture.height = " + adTexture.height);

		int screenWidth = Screen.width;
		int screenHeight = Screen.height;

		Debug.Log("screenWidth = " + screenWidth + ", screenHeight = " + screenHeight);

		int gap = 0;
		float ratio = 0.0f;

		if(screenHeight >= adTexture.height)
		{
			gap = screenHeight - adTexture.height;
		}
		else
		{
			gap = adTexture.height - screenHeight;
		}

		ratio = (float)gap / (float)adTexture.height;

		Debug.Log("gap = " + gap);
		Debug.Log("ratio = " + ratio);

		// Height becomes the screen height and width is scaled by 1 + ratio. Example: a 400×500
		// texture on a 1000-pixel-high screen gives gap 500 and ratio 1.0, so the widget becomes
		// 800×1000.
		int newWidth = (int)(adTexture.width * (ratio + 1f));

		adTexture.height = screenHeight;
		adTexture.width = newWidth;

		Debug.Log("new adTexture.width = " + adTexture.width + ", adTexture.height = " + adTexture.height);
	}	//	End of ResizeTexture()

//@ -----------------------	-----------	Public methods		----- begin
	public void Load()
	{
		AManager.GetManager().SceneStack.Peek().Push(ENUM_GROUP.SUBMENU.FULLSCREEN_AD_POPUP);
		StartCoroutine(Open());
	}	//	End of Load()

	public void Unload()
	{
		StartCoroutine(Close());
	}	//	End of Unload()
//@ -----------------------	-----------	Public methods		----- end

//@ -----------------------	-----------	Private methods		----- begin
	IEnumerator Open()
	{
		nguiAnim.MoveIn();

		string fileName = Path.GetFileName(data.adTextureURL);
		string path = AManager.getPathForDocumentsFile_2(fileName);

		if(File.Exists(path))
		{
			// load local texture
			LoadTexture(path);
		}
		else
		{
			// download
			StartCoroutine(DownloadTexture(data.adTextureURL));
		}
		
		closeButton.gameObject.SetActive(true);

		yield return new WaitForSeconds(0.24f);
		// EndLoading runs 0.24 s after the move-in starts, whether or not the download has
		// finished.
		ScreenManager.Instance.EndLoading();
	}	//	End of Open()

	IEnumerator Close()
	{
		nguiAnim.MoveOut();
		// Destroy takes effect only at the end of the frame, so OpenNextPopup on the next line
		// still runs.
		Release();
		FullScreenAd_Manager.instance.OpenNextPopup();

		yield return new WaitForSeconds(0.24f);
	}	//	End of Close()

	void Release()
	{
		adTexture = null;

		adButton.onClick.Clear();
		adButton = null;

		closeButton.onClick.Clear();
		closeButton = null;

		nguiAnim = null;

		data = null;

		Destroy(this);
		Destroy(gameObject);
	}	//	End of Release()
//@ -----------------------	-----------	Private methods		----- end
};
