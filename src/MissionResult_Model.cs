/*
 * Forwards open, close and message calls to the result view found through
 * MissionResult_Manager.instance, and loads the target's character texture from an asset bundle
 * file in the documents path.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MissionResult_Model : MonoBehaviour
{

    MissionResult_UI UI { get { return MissionResult_Manager.instance.UI; } }

    GOOD_FEELING gf_0;
    GOOD_FEELING gf_1;
    public IEnumerator Open()
    {
        yield return StartCoroutine(UI.uiOpen());
    }

    public IEnumerator Closed()
    {
        yield return StartCoroutine(UI.uiClosed());
    }

    public void set_MsgLabel(string _msg)
    {
        UI.set_MSGLabel(_msg);
    }

    /// <summary>
    /// 캐릭터 초기화셋
    /// </summary>
    /// <param name="_tname"></param>
    public IEnumerator set_loadCharacter(ENUM_GROUP.TargetsName _tname)
    {
        // The path uses the lower-cased target name, so a target named Jang loads
        // Character/jang_default.unity3d. On a load error or missing bundle it logs and stops,
        // leaving the texture unset. The bundle's main asset is used as the texture, and
        // Unload(false) frees the bundle while keeping that loaded texture.
        var target = _tname.ToString().ToLower();

        var folder = "Character/";
        var fileName = AManager.getPathForDocumentsFile(folder + target + "_default.unity3d");
        Debug.logger.Log(fileName);
        using (WWW www = new WWW(fileName))
        {            
            yield return www;

            if (!System.String.IsNullOrEmpty(www.error) || www.assetBundle == null)
            {
                Debug.LogError("Error");
                yield break;
            }

            Texture2D tex = www.assetBundle.mainAsset as Texture2D;

            UI.set_character(ref tex);
            www.assetBundle.Unload(false);
        }
        Resources.UnloadUnusedAssets();
    }

    public void Release()
    {
        Destroy(this);

    }


}
