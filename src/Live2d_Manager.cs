/*
 * Scene-wide access point for the Live2D avatar. The instance property returns an existing
 * manager, or creates one on a new GameObject. The public load methods forward to a lazily created
 * Live2d_Manager_Model, which does the actual loading. Awake caches the "UI Root" transform that
 * the avatar is parented under, so that object must exist.
 */
using UnityEngine;
using System.Collections;

public class Live2d_Manager : MonoBehaviour
{
    #region varibale
    static Live2d_Manager current;
    public static Live2d_Manager instance
    {
        get
        {
            // Searches the scene first, and only creates a new GameObject with the component when
            // none is found.
            if (current == null)
            {
                current = FindObjectOfType(typeof(Live2d_Manager)) as Live2d_Manager;
            }

            if (current == null)
            {
                GameObject obj = new GameObject("Live2d Manager");
                current = obj.AddComponent(typeof(Live2d_Manager)) as Live2d_Manager;
            }
            return current;
        }

        set
        {
            current = value;
        }
    }

    public GameObject Live2dAvatar;
    Transform root;
    Live2d_Manager_Model model;
    //카메라 32면이 초과될 때 기본 Camera가 밀리는 현상 발생.
    public Camera live2dCamera;
    #endregion

    #region Properties
    public Live2d_Manager_Model MODEL
    {
        get
        {
            if (model == null)
            {
                // The model is created with new rather than added to a GameObject.
                model = new Live2d_Manager_Model();
            }
            return model;
        }
        set { model = value; }
    }
    #endregion

    #region Unity Function
    void Awake()
    {
        root = GameObject.Find("UI Root").transform;
    }

    // Use this for initialization
    void Start()
    {
    }
    #endregion

    #region Live2d Function

    public void Live2d_LoadAvatar()
    {
        MODEL.Live2d_LoadAvatar(ref root);
    }

    public TextAsset getResources_loadModel(string path)
    {
        return MODEL.getResources_loadModel(path);
    }

    public IEnumerator getBundle_loadModel(string path, string name)
    {
        yield return new WaitForEndOfFrame();
    }

    public Texture2D getResources_loadTexture(string path)
    {
        return MODEL.getResources_loadTexture(path);
    }

    public void Resources_loadMotion(string path)
    {

    }

    public IEnumerator Bundle_loadMotion(string path, string name)
    {
        yield return new WaitForEndOfFrame();
    }

    public void load_SaveData()
    {
        MODEL.load_SaveData();
    }
	
	public void load_friendData(int[] partlist)
	{
        // A list of part ids loads exactly those parts instead of the user's worn items.
        MODEL.load_SaveData(partlist);
    }
    #endregion

    public void Release()
    {
        root = null;
        // With current cleared, a later instance access searches for, or creates, a new manager.
        current = null;
        MODEL.Release();
        // Setting the model to null after its Release lets a later MODEL access build a fresh one.
        MODEL = null;

        Live2dAvatar = null;
        live2dCamera = null;
        Destroy(this);
        Destroy(this.gameObject);
    }
}
