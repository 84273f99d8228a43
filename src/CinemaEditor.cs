using UnityEngine;

/// <summary>
/// Debug panel for cinema mode, a sibling of ChaterPlay_Edit and MissionPlay_Edit. The back key
/// (GameManager.SubMenuPop, SUBMENU.CINEMA_EDITOR) closes it through onClicked_CancelButton.
/// </summary>
public class CinemaEditor : MonoBehaviour
{
    public static CinemaEditor instance;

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

    public void onClicked_CancelButton()
    {
        if (instance == this)
        {
            instance = null;
        }
        Destroy(gameObject);
    }
}
