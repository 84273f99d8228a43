/*
 * Opens and closes a castle menu whose visuals live in a child Catsle_Model, keeping the
 * controller in the static instance field while it exists. Open starts the model's open coroutine;
 * Close waits for the model to close and for the frame to end, then Release clears the shared
 * references and destroys the component and its GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Catsle_Control : NguiAnimBase {

    public static Catsle_Control instance;

    GamePlay_Base _parent;
    public GamePlay_Base Parent
    {
        get
        {
            // The lookup runs on first access and is then cached; Release resets the cache to
            // null.
            if (_parent == null)
                _parent = AManager.GetManager().GetComponent<GamePlay_Base>();
            return _parent;
        }
    }

    public Catsle_Model MODEL;

    public float Deley = 1f;

    void Awake()
    {
        instance = this;
        // Requires a child named "MODEL" holding a Catsle_Model, or this line throws.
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

    public void Release()
    {
        if (EventObject.instance!=null)
        {
            EventObject.instance.Release();
        }

        Debug.LogWarning("캐슬 메뉴 삭제");
        this._parent = null;
        // Clearing the static reference keeps other code from reaching this destroyed controller.
        Catsle_Control.instance = null;
        if (MODEL!=null)
        {
            MODEL.Release();
        }
        MODEL = null;

        Destroy(this);
        Destroy(this.gameObject);
    }
}
