using UnityEngine;
using Nas;

/// <summary>
/// Converts NAS points into gems. On wall close the balance is queried and spent in full on one
/// item, and gems are granted only when nothing is left.
/// </summary>
public class NasHandler : EventHandler
{
    const string itemID = "465"; // this item is purchased to convert point back to$
    /// <summary>
    /// Balance from the query, kept until the purchase callback grants it.
    /// </summary>
    int pointToAdd;

    #region  NAS Plugin Event Handler
    public override void OnNASWallClose()
    {
        Debug.Log("[NAS] OnNASWallClose");
        // Loading stays up until an error path here or AdIntegrated's final LOG_ADD ends it.
        ScreenManager.Instance.StartLoading(E_LOADING._ICON);
        Plugin.Instance.getUserPoint();
    }

    public override void OnUserPointSuccess(int point, string unit)
    {
        Debug.Log("[NAS] OnUserPointSuccess > 적립금 조회가 완료되었습니다. 남은 적립금 : " + point + " " + unit);

        if (point > 0)
        {
            pointToAdd = point;
            // Buys one unit per point, e.g. a balance of 30 buys 30, so a successful purchase
            // leaves 0.
            Plugin.Instance.purchaseItem(itemID, point);
        }
        else if (point == 0)
        {
            Debug.Log("[NAS] closed without installing ad app, point == 0");
            pointToAdd = 0;
            ScreenManager.Instance.EndLoading();
        }
        else
        {
            Debug.LogError("[NAS] error occured: point = " + point);
            pointToAdd = 0;
            ScreenManager.Instance.EndLoading();
        }
    }

    //# error cases
    //Your registered key may be invalid.          : -10
    //Item Id is wrong.                            : -11
    //Purchase count value is wrong.               : -12
    //Unity version is not supported.              : -13
    //You can't earn more points for current time. : -15
    //Download may not be completed.               : -16
    //This country is not allowed.                 : -17
    public override void OnUserPointError(int code)
    {
        Debug.LogError("[NAS] OnUserPointError > 적립금 조회 중 오류가 발생했습니다. 오류 코드 : " + code);
        ScreenManager.Instance.EndLoading();
        PopupManager.instance.AddPopup("오류발생",
                AManager.instance.get_CommonText(222) + code,
                ENUM_GROUP.POPUPTYPE.OK,
                null,
                null
        );
        AdIntegrated.instance.SendUserErrorCodeForCS_NAS(code);
    }

    public override void OnPurchaseItemSuccess(string itemId, int purchaseCount, int point, string unit)
    {
        Debug.Log("[NAS] OnPurchaseItemSuccess > 아이템 구매가 완료되었습니다. 남은 적립금 : " + point + " " + unit + " / itemId > " + itemId + " / purchaseCount > " + purchaseCount);

        // Any remainder means the balance differed from the amount bought, and no gems are
        // granted.
        if (point != 0)
        {
            Debug.LogError("[NAS] point == " + point);
            ScreenManager.Instance.EndLoading();
            return;
        }

        AdIntegrated.instance.SendAddGem(AdIntegrated.eAdType.NAS, pointToAdd);
    }

    public override void OnPurchaseItemNotEnoughPoint(string itemId, int purchaseCount)
    {
        Debug.Log("[NAS] OnPurchaseItemNotEnoughPoint > 적립금이 부족해서 아이템을 구매할 수 없습니다. / itemId > " + itemId + " / purchaseCount > " + purchaseCount);
        // Unlike the other errors, this case sends no CS message.
        ScreenManager.Instance.EndLoading();
        PopupManager.instance.AddPopup("오류발생",
                AManager.instance.get_CommonText(222) + "NotEnoughPoint",
                ENUM_GROUP.POPUPTYPE.OK,
                null,
                null
        );
    }

    //# error cases
    //Your registered key may be invalid.          = -10
    //Item Id is wrong.                            = -11
    //Purchase count value is wrong.               = -12
    //Unity version is not supported.              = -13
    //The item is out of stock                     = -14
    //Currency process failed in server.           = -15
    //Currency update error in server              = -16
    //IP is limited from server.                   = -17
    //This country is not allowed.                 = -18
    //Serialization failed in server.              = -19   
    public override void OnPurchaseItemError(string itemId, int purchaseCount, int errorCode)
    {
        Debug.Log("[NAS] OnPurchaseItemError > 아이템 구매 시 오류가 발생했습니다. 오류 코드 : " + errorCode + " / itemId > " + itemId + " / purchaseCount > " + purchaseCount);
        ScreenManager.Instance.EndLoading();
        PopupManager.instance.AddPopup("오류발생",
                AManager.instance.get_CommonText(222) + errorCode,
                ENUM_GROUP.POPUPTYPE.OK,
                null,
                null
        );
        AdIntegrated.instance.SendPurchaseErrorCodeForCS_NAS(errorCode);
    }
}
    #endregion
