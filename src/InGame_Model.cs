/*
 * Serializable data types for story assets, plus DataTarget, which loads chapter pen costs and
 * voice lines. Both loaders open an asset bundle from the documents path with WWW and decrypt its
 * main TextAsset with the GameManager crypto key. They parse the result as a JSON object keyed
 * "1", "2", and so on, then unload the bundle. SetPenCost must run before GetPenCost, which reads
 * only the cached infoStoryCosts. GetVoice loads its file anew on every call.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using System;
using System.Security.Cryptography;


[System.Serializable]
public class InfoAsset
{
    public int id;

    public string fileName;

    public int ver;

    public InfoAsset(int _id, string _fileName, int _ver)
    {
        id = _id;
        fileName = _fileName;
        ver = _ver;
    }
}

/// <summary>
/// One chapter's pen costs, one per scene, in scene order.
/// </summary>
[System.Serializable]
public class InfoTargetStoryCost
{
    public List<int> penCosts;
}
/// <summary>
/// One dialogue line with its voice file. index is the line's 1-based JSON key.
/// </summary>
[System.Serializable]
public class InfoTargetStoryVoice
{
    public int index;
    public string dialogue;
    public string voiceFile;
}

/// <summary>
/// Holds the cost table of the target currently loaded by SetPenCost.
/// </summary>
[System.Serializable]
public class DataTarget
{
	
    public List<InfoTargetStoryCost> infoStoryCosts;

 
    /// <summary>
    /// Empties and drops any previous table, then rebuilds it from the cost file chosen by the
    /// current user's target.
    /// </summary>
    public void SetPenCost()
    {
        Debug.logger.Log(JalratoDebug.FUNC , "SetPenCost");

        if (infoStoryCosts != null)
        {
            
            for (int i = 0; i < infoStoryCosts.Count; i++)
            {
                infoStoryCosts[i].penCosts.Clear();
            }

            infoStoryCosts.Clear();
            infoStoryCosts = null;
        }

        
        infoStoryCosts = new List<InfoTargetStoryCost>();
        JObject messageData = new JObject();

        // The target value is cast to an index into this array, so it must be between 0 and 3.
        string[] _filename = new string[] { "Chapter Range_jang", "Chapter Range_phil", "Chapter Range_im" , "Chapter Range_ban"};

        int target = (int)(AManager.GetManager().Userinfo.basic.target);
        string filePath = "Text/";
        
        string path = AManager.getPathForDocumentsFile(filePath + _filename[target] + ".unity3d");
        
        Debug.logger.Log(path);
        using (var www = new WWW(path))
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Error");
            }
            
                TextAsset _staff = www.assetBundle.mainAsset as TextAsset;

                string cryptoKey = GameManager.Instance.GetCryptoKey();
                string message = esLibs.esCrypto.decrypt(_staff.bytes, cryptoKey);
                messageData = JObject.Parse(message);

            
            // Unload(false) releases the bundle but keeps the objects already loaded from it, such
            // as the TextAsset.
            www.assetBundle.Unload(false);


            // Reads keys "1" through "Count" in order. Each "value" is a comma-separated list of
            // integers. For example, "3,5,0" becomes penCosts [3, 5, 0]. int.Parse throws if any
            // part is not a number.
            for (int i = 0; i < messageData.Count; i++)
            {
                InfoTargetStoryCost _cost = new InfoTargetStoryCost();

                string _costValue = messageData[(i + 1).ToString()]["value"].ToString();
                string[] _spCost = _costValue.Split(',');
                List<int> _spPenCost = new List<int>();
                for (int j = 0; j < _spCost.Length; j++)
                {
                    int _val = int.Parse(_spCost[j]);
                    _spPenCost.Add(_val);
                }
                _cost.penCosts = _spPenCost;
                infoStoryCosts.Add(_cost);
            }
        }

	
	}

    public int GetPenCost(int chapter, int scene)
    {

        Debug.logger.Log(JalratoDebug.VALUE , "GetPenCost/ chapter : " + chapter + " / scene : " + scene);
        int PenCost = 0;

        // Chapter and scene are both 1-based. For example, chapter 2, scene 3 reads
        // infoStoryCosts[1].penCosts[2]. A chapter outside the table returns 0 and logs a message.
        if (chapter > 0 && chapter <= infoStoryCosts.Count)
        {
            PenCost = infoStoryCosts[chapter-1].penCosts[scene-1];
        }
        else
        {
            Debug.logger.Log( "Chpater Range 가 적용되지 않는 챕터");
        }

        return PenCost;
    }

    public List<InfoTargetStoryVoice> GetVoice(ENUM_GROUP.TargetsName target, int chapter)
    {
        List<InfoTargetStoryVoice> ret = new List<InfoTargetStoryVoice>();

        JObject messageData = new JObject();
        string filePath = "Text/";
 

        string _fileName = string.Empty;

        // Builds the file name from the lowercased target, chapter and language. For example,
        // chapter 2 gives "Story_<target>_chap2_<lang>". Chapter 0 or below loads the prologue
        // file for the language.
        if (chapter > 0)
        {
            _fileName = "Story_" + target.ToString().ToLower() + "_chap" + chapter.ToString() + "_" + GameManager.Instance.selectLang.ToString().ToLower();
        }
        else
        {
            _fileName = "Story_prologue_" + GameManager.Instance.selectLang.ToString().ToLower();
        }


        _fileName = AManager.getPathForDocumentsFile(filePath + _fileName + ".unity3d");
        Debug.logger.Log(_fileName);
        using (var www = new WWW(_fileName))
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Error");
            }
           TextAsset _staff = www.assetBundle.mainAsset as TextAsset;
                string cryptoKey = GameManager.Instance.GetCryptoKey();
                string message = esLibs.esCrypto.decrypt(_staff.bytes, cryptoKey);
                messageData = JObject.Parse(message);


            
            www.assetBundle.Unload(false);


            for (int i = 0; i < messageData.Count; i++)
            {
                // Dialogue entries without a "voice" field are skipped.
                if( messageData[(i+1).ToString()]["voice"]  != null)
                {
                    InfoTargetStoryVoice _voice = new InfoTargetStoryVoice();
                    _voice.index = i+1;
                    _voice.dialogue = messageData[(i+1).ToString()]["content"].ToString();
                    _voice.voiceFile = messageData[(i+1).ToString()]["voice"].ToString();

                    // The prologue file serves every target, so for chapter 0 only lines whose
                    // voice file name contains the lowercased target name are kept.
                    if( chapter == 0)
                    {
                        //프롤로그
                        if (_voice.voiceFile.Contains(target.ToString().ToLower()))
                        {
                            ret.Add(_voice);
                        }
                    }
                    else
                    {
                        ret.Add(_voice);
                    }
                }
   
            }

        }
      
		return ret;
	}

	

}
