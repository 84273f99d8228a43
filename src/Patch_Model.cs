/*
 * Compares the server's resource list with the locally recorded one and downloads, one at a time,
 * every file that is missing or out of date. Open asks the network layer for table_url. Event
 * stores the reply as the base URL and starts CheckStart, which runs downCSV to build the server
 * table, load the local table and compute requestPath. Downloads chain through downloadNextRes and
 * download; each finished file updates myPatchTable and rewrites it as JSON. On Android, Update
 * pauses and resumes the chain as connectivity changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Newtonsoft.Json;
using Network_define;

public class Patch_Model : MonoBehaviour_Event
{
	public static Patch_Model Instance = null;

	public IDictionary<int, PatchHeader> myPatchTable = null;
	List<PatchHeader> serverPatchTable = null;
	List<PatchHeader> requestPath = null;

	private Patch_UI UI { get { return Patch_Manager.instance.UI; } }
	private Patch_Manager inst { get { return Patch_Manager.instance; } }

	private float timer = 0;
	private bool _isDownload = false;
	/// <summary>
	/// Index into requestPath of the next file to fetch; only download advances it, so a restarted
	/// chain resumes where it stopped instead of starting over.
	/// </summary>
	private int _patchCount = 0;
	private Coroutine _downloadRoutine = null;

	private void Awake()
	{
		Instance = this;
		AManager.NETWORK_MODE = true;
	}

	public void Open()
	{
		Net_ST.I.Register(this);
		Net_ST.I.Call_PublicValue("table_url");
	}

	IEnumerator CheckStart()
    {

		yield return StartCoroutine(downCSV());

		// downCSV starts the download chain without waiting for it, so the panel opens while files
		// are already being fetched, and opens only when something is pending.
		if (requestPath.Count > 0)
			yield return StartCoroutine(UI.uiOpen());
	}

	public IEnumerator Closed()
	{
		yield return StartCoroutine(UI.uiClosed());
		yield return null;
	}

	public override void Event(MSG_TYPE _msg_type, object _msg)
	{
		switch (_msg_type)
		{
			case MSG_TYPE.PUBLIC_VALUE:
				// The reply's next token becomes the base URL that ver.csv and every file path are
				// appended to.
				AManager.url = (_msg as MSG_paser).NextTocken();
				Debug.Log("URL : " + AManager.url);
				StartCoroutine(CheckStart());
				break;
			default:
				AManager.instance.Server_ErrorMsg(_msg_type, _msg);
				break;
		}
	}
    
	IEnumerator downCSV()
	{
		using (WWW www = new WWW(AManager.url + "ver.csv"))
		{
			yield return www;
			
			if (!string.IsNullOrEmpty(www.error))
			{
				throw new Exception("ver.csv is Error");
			}
			else
			{
				serverPatchTable = new List<PatchHeader>();
				string[] rows = Patch_Manager.instance.SplitCsvRow(www.text);
                
				foreach (var item in rows)
				{
					Debug.logger.Log(JalratoDebug.FILE, item.ToString());
					var info = item.Split(',');
					var dirpath = info[1];
					if (string.IsNullOrEmpty(dirpath)) { dirpath = string.Empty; }
					var filename = info[2];
					var desc = info[4];
					int id;
					if (!int.TryParse(info[0], out id)) { Debug.LogError("id Error"); }
					int ver;
					if (!int.TryParse(info[3], out ver)) { Debug.LogError("ver Error"); }

					// Rows with a negative version stay out of the server table, so they are never
					// requested.
					if (ver > -1)
					{
						serverPatchTable.Add(new PatchHeader(id, dirpath, filename, ver, desc, 0));
					}
				}
			}
		}
        
		string patchPath = inst.getPathForDocumentsFile(AManager.PATCH_PATH);
		if (File.Exists(patchPath))
		{
			myPatchTable = Patch_Manager.instance.JsonDeserializeObject(patchPath);
            
			int cnt = Get_PatchCount();
			Debug.Log("패치할 파일수: " + cnt);
            
			UI.set_CountLabel(0, cnt);

			// Downloads start here only on Windows players and on Android with a network; on other
			// platforms the counts are set but nothing is fetched.
			if (Application.platform == RuntimePlatform.WindowsPlayer)
			{
				AManager.NETWORK_MODE = true;
				StartCoroutine(downloadNextRes());
			}
			if (Application.platform == RuntimePlatform.Android && Application.internetReachability != NetworkReachability.NotReachable)
			{
				AManager.NETWORK_MODE = true;
				StartCoroutine(downloadNextRes());
			}
		}
		else
		{
			myPatchTable = new Dictionary<int, PatchHeader>();

			int cnt = Get_PatchCount();
			Debug.Log("패치할 파일수: " + cnt);

			UI.set_CountLabel(0, cnt);

			if (Application.platform == RuntimePlatform.WindowsPlayer)
			{
				AManager.NETWORK_MODE = true;

				StartCoroutine(downloadNextRes());
			}
			if (Application.platform == RuntimePlatform.Android && Application.internetReachability != NetworkReachability.NotReachable)
			{
				AManager.NETWORK_MODE = true;
				
				StartCoroutine(downloadNextRes());
			}
		}
	}

	int Get_PatchCount()
	{
		requestPath = new List<PatchHeader>();

		if (myPatchTable == null)
		{
			return serverPatchTable.Count;
		}

		// An entry is requested when its id is absent locally or its local version is lower:
		// server {1: v3, 2: v1} against local {1: v2, 2: v1} requests only id 1. Local entries
		// that the server no longer lists are kept.
		for (int i = 0; i < serverPatchTable.Count; i++)
		{
			if (!myPatchTable.ContainsKey(serverPatchTable[i].id))
			{
				requestPath.Add(serverPatchTable[i]);
			}
			else
			{
				if (myPatchTable[serverPatchTable[i].id].ver < serverPatchTable[i].ver)
				{
					Debug.Log("버전 기록이 낮아서 갱신이 필요함.");
					requestPath.Add(serverPatchTable[i]);
				}
			}
		}

		return requestPath.Count;
	}

	IEnumerator downloadNextRes()
	{
		if (requestPath.Count > 0)
		{
			_isDownload = true;
			
			// _patchCount is not reset here, so a later call after an interruption picks the next
			// unfinished entry.
			PatchHeader data = requestPath[_patchCount];
			_downloadRoutine = StartCoroutine(download(data));
			yield return _downloadRoutine;
		}
		else
		{
			_isDownload = false;
            OnEnd();
		}
	}
    
    IEnumerator download(PatchHeader header)
	{
		using (WWW www = new WWW(AManager.url + header.dirpath + "/" + header.filename))
		{
			while (!www.isDone)
			{
				yield return null;

				UI.set_DescLabel("Downloading... (" + www.progress.ToString("P") + ")");
				UI.set_Process(www.progress);
			}
			yield return www;

			// A failed request starts a new download of the same header and waits for it, so the
			// file is tried again until it succeeds.
			if (www.error != null)
			{
				Debug.LogWarning("에러난놈 :" + www.url);
				StopCoroutine(download(header));
				_downloadRoutine = StartCoroutine(download(header));
				yield return _downloadRoutine;
				yield break;
			}

			if (www.bytes.Length == 0)
			{
				Debug.LogError("Bytes 0");
			}

			string path = inst.getPathForDocumentsFile(header.dirpath + "/" + header.filename);

			// 디렉토리가 없으면 생성
			string sDir = string.Empty;
			// The folder is created first because FileStream does not create missing directories.
			if (Application.platform == RuntimePlatform.Android)
			{
				sDir = Application.persistentDataPath + "/" + header.dirpath;
			}
			else
			{
				sDir = Application.dataPath + "/BundleData/" + header.dirpath;
			}
			Debug.Log("디렉토리: " + sDir);
			DirectoryInfo di = new DirectoryInfo(sDir);
			if (!di.Exists)
			{
				di.Create();
			}

			Debug.Log("Resource save : " + path);

			FileStream cache = new FileStream(path, FileMode.Create);
			cache.Write(www.bytes, 0, www.bytes.Length);
			cache.Close();

			// The wait comes before the count and the table change, so a download stopped here
			// is fetched again on reconnect.
			if (header.filename.Contains(".zip"))
			{
				UI.set_DescLabel("Decompressing...");
				yield return new WaitForSeconds(0.2f);
			}

			// The file is counted and recorded only after it is saved, and the table is written
			// after every file, so an interrupted run keeps the entries already finished.
			_patchCount++;
			UI.set_CountLabel(_patchCount, requestPath.Count);

			if (myPatchTable.ContainsKey(header.id))
			{
				myPatchTable[header.id] = header;
			}
			else
			{
				myPatchTable.Add(header.id, header);
			}

			if (header.filename.Contains(".zip"))
			{
				// A zip is unpacked into its own folder, the table is saved, and then the archive
				// is deleted.
				AManager.instance.DeCompression(inst.getPathForDocumentsFile(header.dirpath + "/" + header.filename), inst.getPathForDocumentsFile(header.dirpath));

				inst.JsonSerialize(myPatchTable, AManager.PATCH_PATH);
                
				File.Delete(inst.getPathForDocumentsFile(header.dirpath + "/" + header.filename));
			}
			else
			{
				inst.JsonSerialize(myPatchTable, AManager.PATCH_PATH);
			}

			yield return new WaitForEndOfFrame();
		}

		// Each file starts the next through downloadNextRes, so downloads run strictly one after
		// another.
		if (_patchCount >= requestPath.Count)
		{
			OnEnd();
		}
		else
		{
			yield return StartCoroutine(downloadNextRes());
		}
	}

	void Update()
	{
		timer += Time.deltaTime;

		if (timer > 0.2f)
		{
			timer = 0;

			if (Application.platform == RuntimePlatform.Android)
			{
				if (Application.internetReachability == NetworkReachability.NotReachable && AManager.NETWORK_MODE)
				{
					AManager.NETWORK_MODE = false;

					// Stopping the chain leaves _patchCount on the file that was in progress.
					if (_downloadRoutine != null) StopCoroutine(_downloadRoutine);
					KakaoLinkManager.GetInstance().toastMessage("Disconnect");
				}
				else if (!AManager.NETWORK_MODE && Application.internetReachability != NetworkReachability.NotReachable)
				{
					AManager.NETWORK_MODE = true;

					// Runs on the manager's coroutine host and resumes from _patchCount.
					Patch_Manager.instance.StartCoroutine(downloadNextRes());
				}
				else
				{
					AManager.NETWORK_MODE = true;
				}
			}
		}
	}

	void OnEnd()
	{
		Debug.Log("패치가 완료됨.");
        
		// The patch closes only while the title scene is on top of the scene stack; in any other
		// scene OnEnd just logs.
		if ( AManager.GetManager().SceneStack.Peek().scenename == ENUM_GROUP.SCENE_NAME.TITLE )
		{
			StartCoroutine(inst.Closed());
			Net_ST.I.isOk = false;
		}
	}
    
	public void Release()
	{
		// All three lists must exist here, so Release belongs after downCSV and Get_PatchCount
		// have run.
		myPatchTable.Clear();
		myPatchTable = null;
		serverPatchTable.Clear();
		serverPatchTable = null;
		requestPath.Clear();
		requestPath = null;
	}
}
