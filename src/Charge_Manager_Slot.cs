/*
 * Shows one purchasable slot on the charge screen and starts its purchase. Start finds the in-app
 * entry whose numeric idx equals this slot's idx and copies it into thisInfo. Slots 56 to 60 also
 * fill infoItem and become coin slots; the rest are gem slots. Write then fills the two labels
 * from whichever source applies. A click opens an OK/CANCEL popup and stores thisInfo in
 * Charge_Manager.instance.selectSlot. OK runs CallBy_Cash, which buys productId through GoogleIAB,
 * or BuyCoin, which buys infoItem.Idx through ItemManager.
 */
using UnityEngine;
using ENUM_GROUP;



[System.Serializable]
public struct ChargeSlotInfo
{
	public string Name;
	/// <summary>
	/// Kept as a string; ChargeSlotObject.Start parses it with int.Parse to match against its
	/// integer idx.
	/// </summary>
	public string idx;
	public int price;
	public int jewelry;

	public override string ToString()
	{
		return string.Format("Name: {0} , price:{1}", Name, price);
	}
}


public class ChargeSlotObject : MonoBehaviour
{
    public enum E_MENUSTATE
    {
        _COIN,
        _GEM,
        _END

    };
    public E_MENUSTATE menuState;

    UILabel add_Jewelry;
    UILabel buy_Price;

    public int idx;
    ChargeSlotInfo thisInfo;

    public string productId;

    public ItemSlotInfo infoItem;



    void Awake()
    {
        add_Jewelry = transform.FindChild("Label/add value").GetComponent<UILabel>();
        buy_Price = transform.FindChild("Label/buy value").GetComponent<UILabel>();
    }

    void Start()
    {
        ChargeSlotInfo infotmp = new ChargeSlotInfo();

		infotmp = AManager.mapInappList [ENUM_GROUP.ITEMTYPE.INAPP].Find (delegate(ChargeSlotInfo c) {
			// The comparison is numeric, so an entry idx of "056" matches slot 56, and a
			// non-numeric idx makes int.Parse throw.
			return int.Parse (c.idx) == idx;
		});

        thisInfo.Name = infotmp.Name;
        thisInfo.idx = idx.ToString();
        thisInfo.jewelry = infotmp.jewelry;
        thisInfo.price = infotmp.price;
        

        // Both bounds are exclusive: idx 56 through 60 become coin slots, while 55 or 61 fall into
        // the gem branch.
        if(idx > 55 && idx < 61)
        {
            menuState = E_MENUSTATE._COIN;
            infoItem.Name = infotmp.Name;
            infoItem.Idx = this.idx;
            infoItem.AddValue = infotmp.jewelry;
            infoItem.Price = infotmp.price.ToString();
            infoItem.PriceType = ENUM_GROUP.PRICETYPE.CASH;
            infoItem.Itemtype = ENUM_GROUP.ITEMTYPE.ETC;
        }
        else
        {
            menuState = E_MENUSTATE._GEM;
        }

        Write(ref thisInfo);
    }

    public void Write(ref ChargeSlotInfo slotinfo)
    {
        if (menuState == E_MENUSTATE._COIN)//코인충전
        {
            add_Jewelry.text = infoItem.AddValue.ToString();
            buy_Price.text = infoItem.Price;
        }
        else//젬충전
        {
            add_Jewelry.text = slotinfo.jewelry.ToString();
            // Gem prices get common text 208 appended; coin prices show infoItem.Price exactly as
            // stored.
            buy_Price.text = slotinfo.price.ToString() + AManager.instance.get_CommonText(208);
        }
    }

    public void Clicked_Buy()
    {   
        System.Text.StringBuilder popuptext = new System.Text.StringBuilder();
        // The bracketed hex codes are NGUI color tags: green for the amount, white for the rest of
        // the message.
        popuptext.Append("[00ff00]" + add_Jewelry.text + " 젬");
        popuptext.Append("[ffffff]" + AManager.instance.get_CommonText(85));

        // EventDelegate binds CallBy_Cash by name, so renaming that method breaks the popup's OK
        // action.
        PopupManager.instance.AddPopup("아이템 구매", popuptext.ToString(), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(this, "CallBy_Cash"));

        
        popuptext = null;

        // Set when the popup opens, before the user confirms; Charge_Manager reads it when the
        // server confirms the purchase and credits that slot.
        Charge_Manager.instance.selectSlot = thisInfo;
    }

    public void Clicked_Coin()
    {
        var text = new System.Text.StringBuilder();
        text.Append("[00ff00]" + add_Jewelry.text + " 코인");
        text.Append("[ffffff]" + AManager.instance.get_CommonText(85));


        PopupManager.instance.AddPopup("아이템 구매", text.ToString(), ENUM_GROUP.POPUPTYPE.OK_CANCEL, new EventDelegate(BuyCoin));

        text = null;

        Charge_Manager.instance.selectSlot = thisInfo;

    }

    void BuyCoin()
    {
        if (ItemManager.Instance != null)
        {
            ItemManager.Instance.Buy(infoItem.Idx);
        }

        // Closes the popup submenu only while the popup object is still active in the hierarchy.
        if (PopupManager.instance.popup.activeInHierarchy)
        {
            GameManager.Instance.SubMenuPop(ENUM_GROUP.SUBMENU.POPUP);
        }

    }


    void CallBy_Cash()
    {
        // In the Windows editor the method returns before any loading icon or purchase starts.
        if (Application.platform == RuntimePlatform.WindowsEditor)
            return;

        AManager.instance.cameraColliderDelay(1.0f);

        // This loading icon stays up until Charge_Manager calls EndLoading after the server reply.
        ScreenManager.Instance.StartLoading(E_LOADING._ICON);

        Debug.Log("Open Google Store ID :" + productId);
		Prime31.GoogleIAB.purchaseProduct (productId);

        AManager.GetManager().SubMenuPop(ENUM_GROUP.SUBMENU.UNKNOW);
    }

    void OnDestroy()
    {
        
        add_Jewelry = null;
        buy_Price = null;

        Destroy(this);
    }
}
