/*
 * Drives a menu whose opening and closing are handed to a child MODEL component, and exposes the
 * live component through a static instance. Closing waits for the model's close coroutine and one
 * more frame. Release then tears everything down and destroys the object.
 */
using UnityEngine;
using System.Collections;

public class Catsle_Control_Temp : NguiAnimBase
{
    public static Catsle_Control_Temp instance;

    private GamePlay_Base _parent;
    public GamePlay_Base Parent
    {
        get
        {
            // The parent is looked up once from the manager and cached until Release clears it.
            if(_parent==null)
            {
                _parent = AManager.GetManager().GetComponent<GamePlay_Base>() as GamePlay_Base;
            }
            return _parent;
        }
    }

	public Catsle_Model MODEL;

    void Awake()
    {
        instance = this;
		MODEL = transform.FindChild("MODEL").GetComponent<Catsle_Model>();

        (GameManager.Instance.baseUI as GamePlay_Base).setSceneName(AManager.instance.get_CommonText(372));
    }

    public override void Open()
    {
        AManager.instance.cameraColliderDelay(1f);
        StartCoroutine(MODEL.Open(string.Empty));
    }


    public void Open(string data)
    {
		StartCoroutine(MODEL.Open(string.Empty));
    }

    public override IEnumerator Close()
    {
        yield return StartCoroutine(MODEL.Close());

        yield return new WaitForEndOfFrame();

        Release();
    }

    public float Deley = 1.0f;
    public void Release()
    {
        if(EventObject.instance != null)
        {
            EventObject.instance.Release();
        }
        Debug.LogWarning("캐슬 메뉴 삭제");

        // Clearing the static instance means callers see null once this menu has been released.
        _parent = null;
        instance = null;

        if(MODEL!=null)
        {
            MODEL.Release();
        }
        MODEL = null;
        
        GameObject.Destroy(this);
        GameObject.Destroy(gameObject);
    }
}
