using UnityEngine;

/// <summary>
/// The castle screen's event banner panel ("Prefabs/Panel/Event Panel", added by
/// Catsle_Model.OpenBanner). Only one exists at a time. The castle hides it when it closes and
/// releases it when it is torn down.
/// </summary>
public class EventObject : MonoBehaviour
{
    public static EventObject instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void Release()
    {
        if (instance == this)
        {
            instance = null;
        }
        Destroy(gameObject);
    }
}
