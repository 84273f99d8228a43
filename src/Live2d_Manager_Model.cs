/*
 * Loads Live2D model data, textures and a motion from Resources under "live2d/" and hands them to
 * the Live2d_Manager_View on the avatar. Live2d_LoadAvatar creates the avatar under the UI root if
 * it does not exist. load_SaveData releases the equippable layers, loads a given list of part ids
 * or the user's worn parts, and then restarts every layer. VIEW looks up the view on the avatar on
 * first use, so the avatar must exist before any view call.
 */
using UnityEngine;

public class Live2d_Manager_Model : MonoBehaviour
{
    Live2d_Manager_View view;
    #region Properties
    public Live2d_Manager_View VIEW
    {
        get 
        {
            if (view == null)
            {
                // Looked up only once; later calls return the cached view.
                view = Live2d_Manager.instance.Live2dAvatar.GetComponent<Live2d_Manager_View>();
            }
            
            return view; 
        }
        set { view = value; }
    }
    #endregion
    public void Live2d_LoadAvatar(ref Transform root)
    {
        // An existing avatar is reused; in that case only Clear(false) below runs.
        if (Live2d_Manager.instance.Live2dAvatar == null)
        {
            GameObject model = Resources.Load<GameObject>("Prefabs/Model");
            Live2d_Manager.instance.Live2dAvatar = NGUITools.AddChild(root.gameObject, model);
            Live2d_Manager.instance.Live2dAvatar.layer = LayerMask.NameToLayer("live2d");
            Live2d_Manager.instance.Live2dAvatar.transform.localPosition = VVector3.GetVector3(-10, 67, 0);
            Live2d_Manager.instance.Live2dAvatar.transform.localScale = VVector3.GetVector3(225, 225, 1);
        }

        // Marks all eleven layers as not loaded.
        VIEW.Clear(false);
    }
	
	public void Live2d_CloseAvatar()
	{
		GameObject.Destroy(Live2d_Manager.instance.Live2dAvatar);
		Live2d_Manager.instance.Live2dAvatar = null;
	}
    public TextAsset getResources_loadModel(string path)
    {
        string realpath = "live2d/" + path;
        TextAsset obj = Resources.Load<TextAsset>(realpath);
        // 횟수가 많을 경우 메모리가 갑자기 늘어나면서 언로드가 안됨
        // 따라서 자동 언로드를 안 하고 여기서 수동으로 
        Resources.UnloadUnusedAssets();
        return obj;
    }

    public Texture2D getResources_loadTexture(string path)
    {
        string realpath = "live2d/" + path;
        Texture2D obj = Resources.Load(realpath) as Texture2D;
		Resources.UnloadUnusedAssets();
        return obj;
    }

    public TextAsset getReources_loadMotion(string path)
    {
        // The path argument is ignored; every call loads the same idle motion.
        string realpath = "live2d/body01/motions/idle_00.mtn";
        TextAsset obj = Resources.Load<TextAsset>(realpath);
        Resources.UnloadUnusedAssets();
        return obj;
    }

    public void load_SaveData(int[] lists = null)
    {
        VIEW.Parts_Release();
        // A given list goes to the view unfiltered, and the view skips types it has no branch for.
        // Worn parts are first filtered to six item types.
        if(lists != null)
        {
            for(int i = 0; i < lists.Length; i++)
            {
                PartsSlotInfo info = AManager.instance.Get_Parts(lists[i]);
                VIEW.load_model(ref info);
            }
        }
        else
        {
            for(int i = 0; i < AManager.GetManager().Userinfo.partsitems.MyPutOnParts.Count; i++)
            {
                PartsSlotInfo info = AManager.instance.Get_Parts(AManager.GetManager().Userinfo.partsitems.MyPutOnParts[i]);
                
                switch (info.itemtype)
                {
                    case ENUM_GROUP.ITEMTYPE.HAIR:
                    case ENUM_GROUP.ITEMTYPE.TOPS:
                    case ENUM_GROUP.ITEMTYPE.BOTTOM:
                    case ENUM_GROUP.ITEMTYPE.HAIRACCESSORY:
                    case ENUM_GROUP.ITEMTYPE.LEFT_HAND:
                    case ENUM_GROUP.ITEMTYPE.RIGHT_HAND:
                        VIEW.load_model(ref info);
                        break;
                }
            }
        }
        
        // Restarts all layers once every part has been loaded.
        VIEW.Reset();
    }

    public void chane_View(ref PartsSlotInfo info)
    {
        VIEW.load_model(ref info);
        VIEW.Reset();
    }

    public void ObjectView(bool state)
    {
        // Fades in when state is true, out when false.
        VIEW.Fade(state);
    }

    public virtual void Release()
    {
        // Release on the view destroys its own GameObject, that is, the avatar.
        VIEW.Release();
        VIEW = null;
    }
}
