/*
 * Abstract base for UI screens that supply CustomUpdate, a coroutine CustomInit and CustomRelease,
 * may override the empty IfReQuest, and share the UIPanel on the "UI Root" object through
 * parentRoot.
 */
using UnityEngine;
using System.Collections;

public abstract class BaseUI : MonoBehaviour {

	abstract public void CustomUpdate();

    abstract public IEnumerator CustomInit();
    
    /// <summary>
    /// 나는 Release로 사용.
    /// </summary>
    abstract public void CustomRelease();

    UIPanel root=null;

    public virtual void IfReQuest(int index)
    { }

    public UIPanel parentRoot
    {
        get
        {
            if (root == null)
            {
                root = GameObject.Find("UI Root").GetComponent<UIPanel>();
            }
            return root;
        }
        set
        {
            // The assigned value is ignored; assignment only repeats the lookup.
            root = GameObject.Find("UI Root").GetComponent<UIPanel>();
        }
    }
}
