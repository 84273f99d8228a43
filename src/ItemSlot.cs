/*
 * Holds an item slot's display fields. Shop_Call or Dressroom_Call attaches a click handler, bound
 * by method name through EventDelegate, that logs spritename.
 */
using UnityEngine;
using ENUM_GROUP;

public class ItemSlot : MonoBehaviour
{
    public string itemname;
    public string cid;
    public string sid;

    public UISprite icon;
    public UILabel nameLabel;
    
    public string spritename;
    public UIToggle toggle;
    public UIButton button;

    public ITEMTYPE itemType;

    void Start()
    {
        // Overwrites any toggle assigned in the inspector with the one on this object, or with
        // null if there is none.
        toggle = GetComponent<UIToggle>();
    }

    public void Shop_Call()
    {
        // The string must match the private method's name exactly.
        button.onClick.Add(new EventDelegate(this, "Shop_Clicked"));
    }

    public void Dressroom_Call()
    {
        button.onClick.Add(new EventDelegate(this, "DressRoom_Clicked"));
    }

    void Shop_Clicked()
    {
        Debug.Log("ShopClicked: " + spritename);
    }

    void DressRoom_Clicked()
    {
        Debug.Log("DressRoomClicked: " + spritename);
    }

    public void Release()
    {
        icon = null;
        nameLabel = null;
        toggle = null;
        button = null;
    }
}
