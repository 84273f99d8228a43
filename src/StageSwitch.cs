using System.Collections;
using UnityEngine;

/// <summary>
/// Two background layers for the story player (PlayManager adds it). SwitchStage loads a
/// background into the layer that is not showing and swaps the two layers. closedBackTexture hides
/// both. PlayManager_Model.setBackGround checks both layers first and only slides a layer back in
/// when it already holds the wanted texture.
/// </summary>
public class StageSwitch : MonoBehaviour
{
    public UITexture bg1;
    public UITexture bg2;
    public NguiAnim bg1Anim;
    public NguiAnim bg2Anim;

    /// <summary>
    /// Background bundles are "BG/&lt;name&gt;.unity3d" under the documents folder. The album reads
    /// the same folder, and the texture inside carries the bundle's name.
    /// </summary>
    public const string FOLDER = "BG/";

    /// <summary>
    /// Fade time of the layers this class makes itself.
    /// </summary>
    public const float FADE_TIME = 0.5f;

    // The layer that was switched in last, or null when nothing is shown.
    private UITexture front;

    // Set when the layers were built here rather than found under the UI root.
    private bool madeLayers = false;

    void Awake()
    {
        FindLayers();
    }

    /// <summary>
    /// Uses layers named "bg1" and "bg2" under the UI root when the scene has them. Otherwise it
    /// makes them under the "Room Panel" (or the UI root, or this object). Each made layer has a
    /// UITexture behind the dialog and a NguiAnim that fades it in and out.
    /// </summary>
    void FindLayers()
    {
        Transform root = null;
        if (PlayManager.instance != null && PlayManager.instance.root != null)
        {
            root = PlayManager.instance.root;
        }
        else
        {
            GameObject uiRoot = GameObject.Find("UI Root");
            if (uiRoot != null)
            {
                root = uiRoot.transform;
            }
        }

        if (root != null)
        {
            bg1 = FindTexture(root, "bg1");
            bg2 = FindTexture(root, "bg2");
        }

        if (bg1 != null && bg2 != null)
        {
            bg1Anim = bg1.GetComponent<NguiAnim>();
            bg2Anim = bg2.GetComponent<NguiAnim>();
            if (bg1Anim != null && bg2Anim != null)
            {
                return;
            }
        }

        Transform parent = transform;
        GameObject roomPanel = GameObject.Find("Room Panel");
        if (roomPanel != null)
        {
            parent = roomPanel.transform;
        }
        else if (root != null)
        {
            parent = root;
        }

        bg1 = MakeLayer(parent, "bg1", -20, out bg1Anim);
        bg2 = MakeLayer(parent, "bg2", -19, out bg2Anim);
        madeLayers = true;
    }

    UITexture FindTexture(Transform root, string layerName)
    {
        UITexture[] textures = root.GetComponentsInChildren<UITexture>(true);
        for (int i = 0; i < textures.Length; i++)
        {
            if (string.Equals(textures[i].name, layerName, System.StringComparison.OrdinalIgnoreCase))
            {
                return textures[i];
            }
        }
        return null;
    }

    UITexture MakeLayer(Transform parent, string layerName, int depth, out NguiAnim anim)
    {
        GameObject go = new GameObject(layerName);
        // The object stays inactive while the NguiAnim settings are filled in, so that its Awake
        // (Init) sees them.
        go.SetActive(false);
        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;

        UITexture texture = go.AddComponent<UITexture>();
        texture.depth = depth;

        anim = go.AddComponent<NguiAnim>();
        anim.nGUIMoveIn = new nMoveIn();
        anim.nGUIMoveOut = new nMoveOut();
        anim.nGUIFadeIn = new nFadeIn();
        anim.nGUIFadeOut = new nFadeOut();
        anim.nGUIScaleIn = new nScaleIn();
        anim.nGUIScaleOut = new nScaleOut();
        anim.nGUIZoomIn = new nZoomIn();
        anim.nGUIZoomOut = new nZoomOut();
        anim.nColorIn = new nColorIn();

        anim.nGUIFadeIn.Enable = true;
        anim.nGUIFadeIn.Alpha = 1f;
        anim.nGUIFadeIn.Time = FADE_TIME;
        anim.nGUIFadeOut.Enable = true;
        anim.nGUIFadeOut.Alpha = 0f;
        anim.nGUIFadeOut.Time = FADE_TIME;

        go.SetActive(true);
        return texture;
    }

    /// <summary>
    /// Loads the background bundle "path" and shows it on the layer that is not in front. The
    /// new layer is put above the old one and fades in while the old one fades out. If the bundle
    /// cannot be read, the error is logged and both layers stay as they are.
    /// </summary>
    public IEnumerator SwitchStage(string path)
    {
        string file = AManager.getPathForDocumentsFile(FOLDER + path + ".unity3d");
        Debug.Log("SwitchStage : " + file);

        Texture texture = null;
        using (WWW www = new WWW(file))
        {
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError("SwitchStage : " + path + " / " + www.error);
                yield break;
            }

            texture = www.assetBundle.mainAsset as Texture;
            // The texture stays loaded; only the bundle is freed.
            www.assetBundle.Unload(false);
        }

        if (bg1 == null || bg2 == null)
        {
            yield break;
        }

        UITexture next = (front == bg1) ? bg2 : bg1;
        UITexture back = (next == bg1) ? bg2 : bg1;
        NguiAnim nextAnim = (next == bg1) ? bg1Anim : bg2Anim;
        NguiAnim backAnim = (next == bg1) ? bg2Anim : bg1Anim;

        int low = Mathf.Min(next.depth, back.depth);
        back.depth = low;
        next.depth = low + 1;

        next.mainTexture = texture;
        if (nextAnim != null)
        {
            nextAnim.MoveIn();
        }
        if (front != null && backAnim != null)
        {
            backAnim.MoveOut();
        }
        front = next;
    }

    /// <summary>
    /// Hides both layers. Their textures are kept, so setBackGround can bring one back without a
    /// reload.
    /// </summary>
    public void closedBackTexture()
    {
        if (bg1Anim != null)
        {
            bg1Anim.MoveOut();
        }
        if (bg2Anim != null)
        {
            bg2Anim.MoveOut();
        }
        front = null;
    }

    /// <summary>
    /// Drops the textures and, for layers made here, the layer objects.
    /// </summary>
    public void Release()
    {
        if (bg1 != null)
        {
            bg1.mainTexture = null;
        }
        if (bg2 != null)
        {
            bg2.mainTexture = null;
        }

        if (madeLayers)
        {
            if (bg1 != null)
            {
                Destroy(bg1.gameObject);
            }
            if (bg2 != null)
            {
                Destroy(bg2.gameObject);
            }
        }

        bg1 = null;
        bg2 = null;
        bg1Anim = null;
        bg2Anim = null;
        front = null;
        madeLayers = false;
    }
}
