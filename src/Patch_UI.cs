/*
 * Shows the patch panel with its version text, file count and download progress, and offers a
 * button that fetches the resources again. Patch_Model drives it through uiOpen, uiClosed and the
 * set_ methods. The manual button restarts the patch through Patch_Manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;


public class Patch_UI : MonoBehaviour
{
	[Serializable]
	public class NGUILink
	{
		public UILabel title;
		public UILabel verValue;
		public UILabel msg;
		public UILabel count;
		public UILabel progressMsg;
		public UIProgressBar progress;
	}

	public GameObject panelObj;
	public GameObject buttonPatch;
	public NGUILink gui;

	Patch_Model MODEL { get { return Patch_Manager.instance.MODEL; } }

	void Awake()
	{
		// The panel stays hidden until uiOpen, which Patch_Model calls only when files are
		// pending.
		panelObj.SetActive(false);
	}

	void Start()
	{
		Debug.logger.Log(JalratoDebug.START, this.name);
		SetLabel();

		if (GameManager.Instance != null)
		{
			// 수동 리소스 받기 버튼은 테스트용 빌드에서만 보이게 함
			SetManualPatchButton(GameManager.Instance.isTestAPK);
		}
	}
    void SetLabel()
    {            
		gui.title.text = AManager.instance.get_CommonText( 476 );
		gui.msg.text = AManager.instance.get_CommonText( 477 );

		// 버전 가공
		int ver = AManager.GetManager().resourceVersion;
		// Splits the version into hundreds, tens and units: 123 gives 1.2.3 and 1005 gives 10.0.5.
		// The result is appended to the label's existing text.
		int ver1 = ver / 100;
		int ver2 = ver % 100 / 10;
		int ver3 = ver % 100 % 10;
		gui.verValue.text += ver1.ToString() + "." + ver2.ToString() + "." + ver3.ToString();
	}

	void OnEnable()
	{
		// Clears progress, message and count each time the object is enabled, so values from an
		// earlier run are not shown.
		gui.progress.value = 0;
		gui.progressMsg.text = string.Empty;
		gui.count.text = string.Empty;
	}

	public IEnumerator uiOpen()
	{
		panelObj.SetActive(true);
		yield break;
	}

	public IEnumerator uiClosed()
	{
		panelObj.SetActive(false);
        yield return null;
	}

	public void set_Process(float _value)
	{
		if (gui.progress == null)
		    return;
		    
		gui.progress.value = _value;
	}

	public void set_CountLabel(int donecnt, int totalcnt)
	{
		gui.count.text = donecnt + "/" + totalcnt;
	}

	public void set_DescLabel(string msg)
	{
		gui.progressMsg.text = msg;
	}

	// 다시받기 버튼 누르면 실행됨
	public void OnClickManualPatch()
	{
		Debug.logger.Log(JalratoDebug.FUNC, "Resources ReDownload, Patch_Manager.instance.Open");

		// 기록 파일 삭제
		File.Delete( AManager.getPathForDocumentsFile_2("patch.txt") );
		PlayerPrefs.DeleteKey("resourceVer");

		// Passing 0 makes version 0 the value that Closed stores in resourceVer once this patch
		// finishes.
		StartCoroutine(Patch_Manager.instance.Open(0));
	}

	// 다시받기 버튼 온오프
	public void SetManualPatchButton(bool onoff)
	{
		buttonPatch.SetActive(onoff);
	}

	public void Release()
	{
		Debug.logger.Log("Release");
	}
}
