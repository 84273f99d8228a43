/*
 * Shows the current target character. Awake publishes the static instance, and Start sets the
 * labels and face sprite, then loads a language-specific profile bundle, decrypts its text and
 * parses it into ProfileParser. Open and Close slide the NguiAnim array in and out.
 * Clicked_TargetList creates the selection panel when none exists.
 */
using System.Collections;
using UnityEngine;

using Newtonsoft.Json.Linq;
using esLibs;

public class TargetView : MonoBehaviour
{
    [System.Serializable]
    public class NGUILink
    {
        public UILabel title;
        public UILabel buttonChange;
    }

    /// <summary>
    /// Set in Awake and cleared in Release, so it points to the most recently awakened view.
    /// </summary>
    public static TargetView instacne;

    public NguiAnim[] targetAnim;

    public UISprite faceSprite;
    public UILabel nameLabel;
    public JObject ProfileParser = null;
    public NGUILink gui;

    void Awake()
    {
        instacne = this;
    }

    /// <summary>
    /// Start runs as a coroutine so it can wait for the bundle download.
    /// </summary>
    IEnumerator Start()
    {
        Debug.logger.Log(JalratoDebug.START, name + "/" + "TargetView");

        SetLabel();
        ChangeTarget();

        string folder = "Text/";
        string fileName = string.Empty;
        // Only Korean and Chinese set a file name. Any other language leaves it empty, giving the
        // path "Text/.unity3d".
        switch (GameManager.Instance.selectLang)
        {
            case SystemLanguage.Korean:
                fileName = "Profile_korean";
                break;

            case SystemLanguage.Chinese:
                fileName = "Profile_chinese";
                break;
        }
        fileName = AManager.getPathForDocumentsFile(folder + fileName + ".unity3d");
        Debug.logger.Log(fileName);

        // The using block disposes the WWW once the bundle has been read.
        using (WWW www = new WWW(fileName))
        {
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("Error");
            }

            // The bundle's main asset is read as a TextAsset. Its bytes are decrypted with the key
            // from GameManager, and the resulting JSON text is parsed.
            TextAsset txt = www.assetBundle.mainAsset as TextAsset;
            var bytes = txt.bytes;
            string cryptoKey = GameManager.Instance.GetCryptoKey();
            string dectrypted = esCrypto.decrypt(txt.bytes, cryptoKey);
            ProfileParser = JObject.Parse(dectrypted);

            // Unload(false) frees the bundle but keeps the assets already loaded from it.
            www.assetBundle.Unload(false);
        }

        Resources.UnloadUnusedAssets();
        yield return new WaitForEndOfFrame();
    }

    private void SetLabel()
    {
        gui.title.text = AManager.instance.get_CommonText(24);
        gui.buttonChange.text = AManager.instance.get_CommonText(205);

    }

    /// <summary>
    /// Builds the face sprite name from the stored target. For example, Phil gives
    /// "phil_default_icon02", and a value not listed gives "_default_icon02".
    /// </summary>
    public void ChangeTarget()
    {
        ENUM_GROUP.TargetsName cha = AManager.instance.basic.target;

        string faceSpriteStr = string.Empty;

        switch (cha)
        {
            case ENUM_GROUP.TargetsName.Jang:
                faceSpriteStr = "jang";
                break;
            case ENUM_GROUP.TargetsName.Phil:
                faceSpriteStr = "phil";
                break;
            case ENUM_GROUP.TargetsName.Im:
                faceSpriteStr = "im";
                break;
            case ENUM_GROUP.TargetsName.Ban:
                faceSpriteStr = "ban";
                break;
        }

        faceSprite.spriteName = faceSpriteStr + "_default_icon02";

    }

    // UI 열리기.
    public void Open()
    {
        Debug.Log("캐릭터 선택 프로세스.");

        // Plays every slide-in animation, then refreshes the face in case the target changed while
        // the view was closed.
        if (targetAnim != null)
        {
            for (int i = 0; i < targetAnim.Length; ++i)
            {
                targetAnim[i].MoveIn();
            }
        }
        ChangeTarget();
    }

    /// <summary>
    /// Starts the slide-out and ends at once, so a caller yielding on it does not wait for the
    /// animation.
    /// </summary>
    public IEnumerator Close()
    {
        if (targetAnim != null)
        {
            for (int i = 0; i < targetAnim.Length; ++i)
            {
                targetAnim[i].MoveOut();
            }
        }
        yield break;
    }

    // 캐릭터 선택창 
    public void Clicked_TargetList()
    {
        // Creates the selection panel only when none exists. It goes under the Root child at z 70,
        // and "(Clone)" is removed from its name.
        if (SelectTarget.Instance == null)
        {
            GameObject o = Resources.Load<GameObject>("Prefabs/Target/SelectTarget_Temp");
            o = NGUITools.AddChild(AManager.GetManager().transform.FindChild("Root").gameObject, o);
            o.name = o.name.Replace("(Clone)", string.Empty);
            o.transform.localPosition = VVector3.GetVector3(0f, 0f, 70f);
            Resources.UnloadUnusedAssets();
        }
    }

    public void Clicked_Close()
    {
        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    /// <summary>
    /// Clears the animation slots and references, including the static instance, then destroys both
    /// this component and its GameObject.
    /// </summary>
    public void Release()
    {
        if (targetAnim != null)
        {
            for (int i = 0; i < targetAnim.Length; ++i)
            {
                targetAnim[i] = null;
            }
        }
        targetAnim = null;
        faceSprite = null;
        nameLabel = null;
        ProfileParser = null;
        instacne = null;
        Destroy(this);
        Destroy(this.gameObject);
    }
}
