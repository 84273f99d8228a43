/*
 * Drives the resource patch run and holds the file helpers it uses. Open keeps the version and
 * starts the model; Closed waits for the model to close, then stores that version in PlayerPrefs
 * under resourceVer. The JSON helpers save and load the local patch table as a dictionary keyed by
 * id. getPathForDocumentsFile maps a relative name to a location that depends on the platform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public struct PatchHeader
{
	public int id;
	public string dirpath;
	public string filename;
	public int ver;
	public string desc;
	public int index;

	public PatchHeader(int _id, string _dirpath, string _filename, int _ver, string _desc, int _index = 0)
	{
		this.id = _id;
		this.dirpath = _dirpath;
		this.filename = _filename;
		this.ver = _ver;
		this.desc = _desc;
		this.index = _index;
	}
}

public class Patch_Manager : MonoBehaviour
{
	public static Patch_Manager instance = null;

	public Patch_Model MODEL { get; set; }
	public Patch_UI UI { get; set; }

	private int tempVer;

	void Awake()
	{
		instance = this;
		this.MODEL = GetComponent<Patch_Model>();
		this.UI = GetComponent<Patch_UI>();
	}

	public IEnumerator Open(int _ver)
	{
		// Kept until Closed, which saves it as the resource version once patching ends.
		tempVer = _ver;
		MODEL.Open();
		yield return null;
	}

	public IEnumerator Closed()
	{
		yield return StartCoroutine(MODEL.Closed());
		PlayerPrefs.SetInt("resourceVer", tempVer);
		PlayerPrefs.Save();
	}

	#region== MY FUNCTION
	public string JsonSerialize(IDictionary<int, PatchHeader> _data, string path)
	{
		path = this.getPathForDocumentsFile(path);

		using (StreamWriter sw = File.CreateText(path))
		{
			JsonSerializer serializer = new JsonSerializer();

			serializer.Serialize(sw, _data);
		}

		// The file gets compact JSON, while the returned string is a separate indented rendering
		// of the same data.
		return JsonConvert.SerializeObject(_data, Formatting.Indented);
	}
	
	public IDictionary<int, PatchHeader> JsonDeserializeObject(string path)
	{
		IDictionary<int, PatchHeader> data;
		string jsonStr = string.Empty;

		// The path is used as given, so callers pass one already mapped by
		// getPathForDocumentsFile.
		jsonStr = File.ReadAllText(path, new System.Text.UTF8Encoding());
		data = JsonConvert.DeserializeObject<IDictionary<int, PatchHeader>>(jsonStr);

		return data;
	}

	public string[] SplitCsvRow(string csvtext)
	{
		string[] splitTxt = { "\r\n", "\n" };
		List<string> splitedTexts = csvtext.Split(splitTxt, System.StringSplitOptions.None).ToList();
		// The first two lines are header rows and are dropped: lines h1, h2 and one data row leave
		// just that row. Math.Min keeps input with fewer than two lines from throwing.
		splitedTexts.RemoveRange(0, Math.Min(2, splitedTexts.Count));
		return splitedTexts.ToArray();
	}

	public string getPathForDocumentsFile(string filename)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Drops the last five characters of dataPath, then its last folder, and puts Documents
			// and the file name under what remains.
			string path = Application.dataPath.Substring(0, Application.dataPath.Length - 5);
			path = path.Substring(0, path.LastIndexOf('/'));
			return Path.Combine(Path.Combine(path, "Documents"), filename);
		}
		else if (Application.platform == RuntimePlatform.Android)
		{
			string path = Application.persistentDataPath;

			// Goes up one folder from persistentDataPath and then into a files subfolder.
			path = path.Substring(0, path.LastIndexOf('/'));
			path += "/files/";
			return Path.Combine(path, filename);
		}
		else
		{
			string path = Application.dataPath + "/BundleData/" + filename;

			return path;
		}
	}
    #endregion
    private void Release()
    {
        instance = null;
        MODEL.Release();
        MODEL = null;
        UI.Release();
        UI = null;
        Destroy(this);
        DestroyObject(this.gameObject);
    }
}
